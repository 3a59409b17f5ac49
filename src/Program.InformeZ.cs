/*
 * Reads one XML file and builds a single plain-text report from it, with Spanish captions.
 * Armarxml makes a first pass over the cierreZ elements and stores global VAT subtotals, other-tax
 * amounts and the grand total in method locals. It then appends, in this order: a header from each
 * emisor element, one block per recognised conjuntoComprobantesFiscales set, the global block
 * built from those earlier locals, and the non-fiscal document sets. The first pass must run
 * before the global block is written, because that block only reads the stored locals. Most values
 * taken from the XML have their dots turned into commas, but the date, point of sale and Z number
 * are printed as read.
 */
using System;

namespace TestDLL
{
    internal partial class Program
    {
        /// <summary>
        /// Returns the report text for the XML file at path, or the empty string when none of the
        /// searched elements occur. The sections come out in a fixed order, whatever their position
        /// in the file. Each section is found with GetElementsByTagName, which searches the whole
        /// tree by qualified name, so nesting depth does not matter but prefixes do. A missing
        /// child element makes SelectSingleNode return null, and the InnerText read that follows
        /// throws NullReferenceException, so the caller gets an exception instead of a partial
        /// report.
        /// </summary>
        public static string Armarxml(string path)
        {
            // The IVA strings start as their printed labels. For iva_otra1, iva_otra2 and
            // iva_otra3, the bare "alicuota " doubles as the marker that the slot is still
            // free. Changing that text means changing every equality test against it.
            string z_nro = "", fecha_emision = "", iva_21 = "alicuota 21,00%: ", iva_105 = "alicuota 10,50%: ", iva_0="alicuota 0,00%: ", iva_otra1="alicuota ",
                iva_otra2 = "alicuota ", iva_otra3 = "alicuota ", ot_imp_nacionales = "", ot_imp_provinciales = "", ot_imp_municipales = "", ot_imp_internos = "", ot_iibb = "",
                ot_perc_iva = "", ot_perc_iibb = "", ot_perc_imp_mun = "", ot_otras_perc = "", ot_imp_int_item = "", total="",info="";
            var doc = new System.Xml.XmlDocument();
            // With no resolver, Load does not fetch external resources that the file refers to,
            // such as an external DTD or external entities. The document is built from the file's
            // own content only.
            doc.XmlResolver = null;

            // Load reads and parses the whole file before any text is built. A missing file or
            // malformed XML throws here and propagates to the caller.
            doc.Load(path);

            // The name includes the tns prefix, and GetElementsByTagName compares it with each
            // element's qualified name as written. A file that uses a different prefix for this
            // element yields an empty list, and fecha_emision stays empty.
            var documentsList = doc.GetElementsByTagName("tns:informeZ");
            // When there are several informeZ elements, each one overwrites fecha_emision, so the
            // last one in document order wins.
            foreach (System.Xml.XmlNode node in documentsList)
            {
                // The trailing NewLine is stored with the value. The header later adds another
                // NewLine after it, so the date line is followed by a blank line. The date is
                // printed as read, without the dot-to-comma replacement used for amounts.
                fecha_emision = node.SelectSingleNode("fechaHoraEmisionInformeZ").InnerText + Environment.NewLine;

            }

            // First pass over cierreZ. It only fills the global locals. The text for this element
            // is written later, by the loop that walks cierreZ again near the end, so the header
            // and the fiscal set blocks appear before it.
            documentsList = doc.GetElementsByTagName("cierreZ");
            foreach (System.Xml.XmlNode node in documentsList)
            {
                // Like the date, z_nro keeps its NewLine and is overwritten for each cierreZ, so
                // with several elements the header shows the last Z number.
                z_nro = node.SelectSingleNode("numeroZ").InnerText + Environment.NewLine;
                // SelectNodes with a bare name returns only direct children of this cierreZ.
                // Subtotals nested deeper, including those inside the fiscal sets, are not counted
                // in the global values. An unprefixed XPath name also matches only elements that
                // are in no namespace.
                var arrays_iva = node.SelectNodes("arraySubtotalesIVA");
                foreach (System.Xml.XmlNode node2 in arrays_iva)
                {
                    var subtotales_iva = node2.SelectNodes("subtotalIVA");
                    // Each subtotalIVA needs both porcentajeIVA and importe children. Without one
                    // of them, SelectSingleNode returns null and the InnerText read throws, which
                    // ends the whole method.
                    foreach (System.Xml.XmlNode node3 in subtotales_iva)
                      {
                        // Rates are matched as exact strings, not as numbers. "21.00", "10.50" and
                        // "0.0" each have their own line. Values such as "21", "21.0" or "0.00"
                        // fall through to the default branch and take one of the three free slots.
                        // Surrounding whitespace in the element text also prevents a match.
                        switch (node3.SelectSingleNode("porcentajeIVA").InnerText)
                        {
                            case "21.00":
                                // The amount is appended to the running string, not summed. With
                                // importe "1000.50" the value becomes "alicuota 21,00%: 1000.50",
                                // printed later as "alicuota 21,00%: 1000,50". A second 21.00
                                // subtotal adds its digits directly after the first one, with no
                                // separator between them.
                                iva_21 = iva_21 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "10.50":
                                iva_105 = iva_105 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            // The zero rate matches only the literal "0.0", unlike the two-decimal
                            // literals used for the other fixed rates.
                            case "0.0":
                                iva_0 = iva_0 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            default:

                                // Slots are filled in order: the first unmatched rate goes to
                                // iva_otra1, the next to iva_otra2, then iva_otra3. A fourth
                                // unmatched subtotal finds every slot taken, no branch handles it,
                                // and it is dropped without any trace in the output.
                                if(iva_otra1 == "alicuota ")
                                {
                                    // Example: porcentajeIVA "27.00" with importe "54.00" gives
                                    // "alicuota 27.00%: 54.00", which prints as "alicuota 27,00%:
                                    // 54,00" after the later replacement. Once filled, the slot no
                                    // longer equals the bare marker, so the next unmatched rate
                                    // goes on to the following slot.
                                    iva_otra1 = iva_otra1 + node3.SelectSingleNode("porcentajeIVA").InnerText + "%: " + node3.SelectSingleNode("importe").InnerText;
                                }
                                else if (iva_otra2 == "alicuota ")
                                {
                                    iva_otra2 = iva_otra2 + node3.SelectSingleNode("porcentajeIVA").InnerText + "%: " + node3.SelectSingleNode("importe").InnerText;
                                }
                                else if (iva_otra3 == "alicuota ")
                                {
                                    // Reached only when both earlier slots already hold a rate.
                                    // The format is the same as for the first slot.
                                    iva_otra3 = iva_otra3 + node3.SelectSingleNode("porcentajeIVA").InnerText + "%: " + node3.SelectSingleNode("importe").InnerText;
                                }
                                break;

                        }


                    }
                }

                // Other taxes are read from the direct arrayOtrosTributos children of this cierreZ
                // and keyed by the text of their codigo child.
                var arrays_tributos = node.SelectNodes("arrayOtrosTributos");
                foreach (System.Xml.XmlNode node2 in arrays_tributos)
                {

                    // Each otroTributo needs a codigo child. importe is read only when the code
                    // matches a case, so an entry with an unknown code may omit importe without
                    // causing an exception.
                    var otros_tributos = node2.SelectNodes("otroTributo");

                    foreach (System.Xml.XmlNode node3 in otros_tributos)
                    {
                        // Codes are compared as the strings "1" to "10". Any other text, including
                        // zero-padded forms such as "01", matches no case and the entry is
                        // ignored.
                        switch (node3.SelectSingleNode("codigo").InnerText)
                        {
                            case "1":
                                // Unlike the IVA lines, the global tax values are assigned rather
                                // than appended. If a code appears twice, the last entry in
                                // document order replaces the earlier one. The value is stored
                                // without its caption, which is added when the global block is
                                // written.
                                ot_imp_nacionales = node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "2":
                                ot_imp_provinciales = node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "3":
                                ot_imp_municipales = node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "4":
                                ot_imp_internos = node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "5":
                                ot_iibb = node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "6":
                                ot_perc_iva = node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "7":
                                ot_perc_iibb = node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "8":
                                ot_perc_imp_mun = node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "9":
                                ot_otras_perc = node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "10":
                                ot_imp_int_item = node3.SelectSingleNode("importe").InnerText;
                                break;
                        }
                    }
                }
                // The total is overwritten for each cierreZ. Only the last element's total reaches
                // the global block, while the IVA strings carry entries gathered from all of them.
                total = node.SelectSingleNode("importeTotalComprobantesFiscales").InnerText;

            }
            // The header is built from emisor elements. Each emisor appends its own copy of the
            // header. A file without emisor gets no header, but the sections below are still
            // written.
            documentsList = doc.GetElementsByTagName("emisor");

            foreach (System.Xml.XmlNode node in documentsList)
            {
                var condicion_iva_emisor = node.SelectSingleNode("idImpositivoEmisor").InnerText == "1";
                // The header has a fixed title, then the date, the point-of-sale number and the Z
                // number. The date and Z number come from the earlier passes and already end in
                // NewLine, so each is followed by a blank line. numeroPuntoVenta is printed as
                // read, without the dot replacement.
                info = info +
               "080 informe diario de cierre"+ Environment.NewLine+
               "fecha emision: " + fecha_emision + Environment.NewLine +
               "pv nro: " + node.SelectSingleNode("numeroPuntoVenta").InnerText + Environment.NewLine +
               "z nro: " + z_nro + Environment.NewLine;
                   
            

            }

            // Each fiscal document set is handled on its own. Its subtotals and taxes go into
            // fresh locals declared inside this loop, so nothing carries over from one set to the
            // next or into the global values filled earlier.
            documentsList = doc.GetElementsByTagName("conjuntoComprobantesFiscales");
            foreach (System.Xml.XmlNode node in documentsList)
            {
                // Here, unlike the globals, the other-tax strings start with their caption,
                // because the set blocks print these strings directly. The bare "alicuota " text
                // of the three otra strings again marks a slot as still free.
                string iva_21_2 = "alicuota 21,00%: ", iva_105_2 = "alicuota 10,50%: ", iva_0_2 = "alicuota 0,00%: ", iva_otra1_2 = "alicuota ",
               iva_otra2_2 = "alicuota ", iva_otra3_2 = "alicuota ", ot_imp_nacionales_2 = "01 impuestos nacionales: ", 
               ot_imp_provinciales_2 = "02 impuestos provinciales: ", ot_imp_municipales_2 = "03 impuestos municipales: ", ot_imp_internos_2= "04 impuestos internos: ", 
               ot_iibb_2 = "05 iibb: ", ot_perc_iva_2 = "06 percepcion de iva: ",
               ot_perc_iibb_2 = "07 percepcion iibb: ", ot_perc_imp_mun_2 = "08 percepciones por impuestos municipales: ",
               ot_otras_perc_2 = "09 otras percepciones: ", ot_imp_int_item_2 = "10 impuesto interno item: ";
                // Only direct arraySubtotalesIVA children of this set are read. Rate matching is
                // the same as in the global pass: exact strings for 21.00, 10.50 and 0.0, up to
                // three other rates in the otra slots, and any further ones dropped.
                var arrays_iva = node.SelectNodes("arraySubtotalesIVA");
                foreach (System.Xml.XmlNode node2 in arrays_iva)
                {
                    var subtotales_iva = node2.SelectNodes("subtotalIVA");
                    // As in the global pass, each subtotalIVA must have porcentajeIVA and importe
                    // children, or the InnerText read throws and nothing more is appended.
                    foreach (System.Xml.XmlNode node3 in subtotales_iva)
                    {
                        switch (node3.SelectSingleNode("porcentajeIVA").InnerText)
                        {
                            case "21.00":
                                // Appends to the caption. With importe "210.00" this becomes
                                // "alicuota 21,00%: 210.00" and prints as "alicuota 21,00%:
                                // 210,00". A set without a 21.00 subtotal still prints the bare
                                // caption.
                                iva_21_2 = iva_21_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "10.50":
                                iva_105_2 = iva_105_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "0.0":
                                iva_0_2 = iva_0_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            default:

                                // The free-slot count starts over for each set, because the locals
                                // are fresh. A fourth unmatched rate within one set is dropped, as
                                // in the global pass.
                                if (iva_otra1_2 == "alicuota ")
                                {
                                    iva_otra1_2 = iva_otra1_2 + node3.SelectSingleNode("porcentajeIVA").InnerText + "%: " + node3.SelectSingleNode("importe").InnerText;
                                }
                                else if (iva_otra2_2 == "alicuota ")
                                {
                                    iva_otra2_2 = iva_otra2_2 + node3.SelectSingleNode("porcentajeIVA").InnerText + "%: " + node3.SelectSingleNode("importe").InnerText;
                                }
                                else if (iva_otra3_2 == "alicuota ")
                                {
                                    iva_otra3_2 = iva_otra3_2 + node3.SelectSingleNode("porcentajeIVA").InnerText + "%: " + node3.SelectSingleNode("importe").InnerText;
                                }
                                break;

                        }


                    }
                }

                // Other taxes for the set come from its own direct arrayOtrosTributos children,
                // never from the cierreZ values.
                var arrays_tributos = node.SelectNodes("arrayOtrosTributos");
                foreach (System.Xml.XmlNode node2 in arrays_tributos)
                {

                    var otros_tributos = node2.SelectNodes("otroTributo");

                    foreach (System.Xml.XmlNode node3 in otros_tributos)
                    {
                        // Here duplicate codes append instead of overwriting. A set with code "5"
                        // twice, amounts "1.00" and "2.00", prints "05 iibb: 1,002,00". Codes
                        // outside "1" to "10" are skipped, and their importe is never read.
                        switch (node3.SelectSingleNode("codigo").InnerText)
                        {
                            case "1":
                                // The caption already holds the code number and the tax name. With
                                // importe "7.50" this becomes "01 impuestos nacionales: 7.50" and
                                // prints as "01 impuestos nacionales: 7,50".
                                ot_imp_nacionales_2 = ot_imp_nacionales_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "2":
                                ot_imp_provinciales_2 = ot_imp_provinciales_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "3":
                                ot_imp_municipales_2 = ot_imp_municipales_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "4":
                                ot_imp_internos_2 = ot_imp_internos_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "5":
                                ot_iibb_2 = ot_iibb_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "6":
                                ot_perc_iva_2 = ot_perc_iva_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "7":
                                ot_perc_iibb_2 = ot_perc_iibb_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "8":
                                ot_perc_imp_mun_2 = ot_perc_imp_mun_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "9":
                                ot_otras_perc_2 = ot_otras_perc_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                            case "10":
                                ot_imp_int_item_2 = ot_imp_int_item_2 + node3.SelectSingleNode("importe").InnerText;
                                break;
                        }
                    }
                }

                // A slot still equal to the marker means this set had no such rate. Replacing it
                // with a single space makes an unused slot print as a line holding only a space
                // instead of a bare "alicuota " caption. This must run before the switch below,
                // which prints all three slots unconditionally.
                if (iva_otra1_2 == "alicuota ")
                {
                    iva_otra1_2 = " ";
                }
                if (iva_otra2_2 == "alicuota ")
                {
                    iva_otra2_2 = " ";
                }
                if (iva_otra3_2 == "alicuota ")
                {
                    iva_otra3_2 = " ";
                }

                // The type code only chooses the heading. Every listed case appends the same
                // fields in the same layout. A code not listed here appends nothing for the set,
                // even though its subtotals and taxes were already parsed above.
                switch (node.SelectSingleNode("codigoTipoComprobante").InnerText)
                {
                    case "83":
                        // Each block starts with a NewLine, which leaves a blank line before it.
                        // The concatenation is built completely before it is assigned to info. If
                        // any field is missing, such as importeTotalDescuentosCod99, the exception
                        // comes before anything from this set is appended.
                        info = info +
                       Environment.NewLine +
                       "083 tique" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: "+node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",")+ Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos "+ Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;

                    case "81":
                        // Counts and numbers go through the same dot-to-comma replacement as
                        // amounts. A count such as "15" is unchanged, while an importeTotalGravado
                        // of "1500.00" prints as "1500,00".
                        info = info +
               Environment.NewLine +
                       "081 tique factura a " + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;
                    case "82":
                        // Replace swaps every dot in the string, not only one decimal point.
                        // "alicuota 27.00%: 54.00" becomes "alicuota 27,00%: 54,00", and a value
                        // such as "1.500.00" would become "1,500,00".
                        info = info +
                       Environment.NewLine +
                       "082 tique factura b" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;

                    case "110":
                        // Each block has, in order: the number range and counts, the four partial
                        // totals, the overall amount, six IVA lines and ten other-tax lines. Every
                        // set therefore takes the same number of lines.
                        info = info +
                       Environment.NewLine +
                       "110 tique nota de credito" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;

                    case "111":
                        // Apart from the heading, this text matches the other ten cases. A change
                        // to the field list has to be repeated in all eleven cases, or the blocks
                        // stop lining up.
                        info = info +
                       Environment.NewLine +
                       "111 tique factura c" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;
                    case "112":
                        // The six IVA lines print in a fixed order: 21, 10.5, 0, then the three
                        // otra slots in the order their rates first appeared in this set.
                        info = info +
                       Environment.NewLine +
                       "112 tique nota de credito a" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;
                    case "113":
                        // Values stay as text throughout. Nothing is parsed or added, so the
                        // printed figures have exactly the digits found in the XML, apart from the
                        // dot replacement.
                        info = info +
                       Environment.NewLine +
                       "113 tique nota de credito b" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;
                    case "114":
                        // The ten other-tax lines print in code order, 01 to 10, whatever order
                        // the otroTributo entries have in the XML.
                        info = info +
                       Environment.NewLine +
                       "114 tique nota de credito c" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;
                    case "115":
                        // A code that does not appear in the set still prints its caption with
                        // nothing after it, for example "06 percepcion de iva: ".
                        info = info +
                       Environment.NewLine +
                       "115 tique nota debito a" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;
                    case "116":
                        // A set with only the 21.00 rate prints the 10,50% and 0,00% captions with
                        // no amount, followed by three lines that hold only a space, one for each
                        // unused otra slot.
                        info = info +
                       Environment.NewLine +
                       "116 tique nota debito b" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;

                    case "4":
                        // Code "4" is compared as the bare string. A padded form such as "004"
                        // does not match, even though the heading prints the code padded to three
                        // digits.
                        info = info +
                       Environment.NewLine +
                       "004 recibo a" + Environment.NewLine +
                       "primer numero de comprobante: " + node.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "ultimo numero de comprobante: " + node.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad generados: " + node.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("importeTotalGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("importeTotalNoGravado").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe excento: " + node.SelectSingleNode("importeTotalExento").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("importeTotalDescuentosCod99").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe total operaciones: " + node.SelectSingleNode("importeTotalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                       "discrimiancion del iva " + Environment.NewLine +
                       iva_21_2.Replace(".", ",") + Environment.NewLine +
                       iva_105_2.Replace(".", ",") + Environment.NewLine +
                       iva_0_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra1_2.Replace(".", ",") + Environment.NewLine +
                       iva_otra2_2.Replace(".", ",") + Environment.NewLine +
                        iva_otra3_2.Replace(".", ",") + Environment.NewLine +
                       "discrimiacion otros tributos " + Environment.NewLine +
                       ot_imp_nacionales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_provinciales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_municipales_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_internos_2.Replace(".", ",") + Environment.NewLine +
                       ot_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iva_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_iibb_2.Replace(".", ",") + Environment.NewLine +
                       ot_perc_imp_mun_2.Replace(".", ",") + Environment.NewLine +
                       ot_otras_perc_2.Replace(".", ",") + Environment.NewLine +
                       ot_imp_int_item_2.Replace(".", ",") + Environment.NewLine;
                        break;

                }
            }

            // cierreZ is queried again, this time to write text. Counts and totals are read
            // directly from each node. The IVA lines, other taxes and grand total come from the
            // locals filled in the first pass. With more than one cierreZ, each one gets a block,
            // and all of those blocks show the same combined IVA lines.
            documentsList = doc.GetElementsByTagName("cierreZ");

            // This is the same free-slot cleanup as in the set loop, applied to the global slots.
            // It has to run before the loop below, which prints all three slots.
            if (iva_otra1 == "alicuota ")
            {
                iva_otra1 = " ";

            }
            if (iva_otra2 == "alicuota ")
            {
                iva_otra2 = " ";

            }
            if (iva_otra3 == "alicuota ")
            {
                iva_otra3 = " ";

            }
            foreach (System.Xml.XmlNode node in documentsList)
            {
                // Captions for the global other taxes are added here because the globals hold bare
                // amounts. For example, ot_imp_nacionales "12.30" prints as "01 impuestos
                // nacionales: 12,30", and an absent code prints the caption with nothing after it.
                info = info + Environment.NewLine + "informacion global" + Environment.NewLine +
                       "cantidad comp. fiscales: " + node.SelectSingleNode("cantidadComprobantesFiscales").InnerText.Replace(".", ",") + Environment.NewLine +
                       "cantidad cancelados: " + node.SelectSingleNode("cantidadComprobantesCancelados").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe gravado: " + node.SelectSingleNode("totalGravadoComprobantesFiscales").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe no gravado: " + node.SelectSingleNode("totalNoGravadoComprobantesFiscales").InnerText.Replace(".", ",") + Environment.NewLine +
                       "importe exento: " + node.SelectSingleNode("totalExentoComprobantesFiscales").InnerText.Replace(".", ",") + Environment.NewLine +
                       "descuentos: " + node.SelectSingleNode("totalDescuentosCod99ComprobantesFiscales").InnerText.Replace(".", ",") + Environment.NewLine +

                       Environment.NewLine + "discrimiacion del iva" + Environment.NewLine +

                       iva_21.Replace(".", ",") + Environment.NewLine +
                       iva_105.Replace(".", ",") + Environment.NewLine +
                       iva_0.Replace(".", ",") + Environment.NewLine +
                       iva_otra1.Replace(".", ",") + Environment.NewLine +
                       iva_otra2.Replace(".", ",") + Environment.NewLine +
                       iva_otra3.Replace(".", ",") + Environment.NewLine +
                       
                       Environment.NewLine + "discirimiacion otros tributos" + Environment.NewLine +
                       "01 impuestos nacionales: " + ot_imp_nacionales.Replace(".", ",") + Environment.NewLine +
                       "02 impuestos provinciales: " + ot_imp_provinciales.Replace(".", ",") + Environment.NewLine +
                       "03 impuestos municipales: " + ot_imp_municipales.Replace(".", ",") + Environment.NewLine +
                       "04 impuestos internos: " + ot_imp_internos.Replace(".", ",") + Environment.NewLine +
                       "05 iibb: " + ot_iibb.Replace(".", ",") + Environment.NewLine +
                       "06 percepcion de iva: " + ot_perc_iva.Replace(".", ",") + Environment.NewLine +
                       "07 percepcion iibb: " + ot_perc_iibb.Replace(".", ",") + Environment.NewLine +
                       "08 percepciones por impuestos municipales: " + ot_perc_imp_mun.Replace(".", ",") + Environment.NewLine +
                       "09 otras percepciones: " + ot_otras_perc.Replace(".", ",") + Environment.NewLine +
                       "10 impuestos interno item: " + ot_imp_int_item.Replace(".", ",") + Environment.NewLine +

                       Environment.NewLine +
                       "importe total comp. fiscales: " + total.Replace(".", ",") + Environment.NewLine;
            }

            // The non-fiscal sets are written last. Each arrayConjuntosComprobantesNoFiscHomo
            // appends its own section heading, even when none of its children are recognised.
            documentsList = doc.GetElementsByTagName("arrayConjuntosComprobantesNoFiscHomo");
            foreach (System.Xml.XmlNode node in documentsList)
            {
                info = info + Environment.NewLine + "comprobantes no fiscales homologados" + Environment.NewLine;
                // Only direct children with exactly this name are selected. Children with any
                // other name produce no lines under the heading.
                var conjuntos_no_fiscales = node.SelectNodes("conjuntoComprobantesNoFiscaHomo");
                
                foreach(System.Xml.XmlNode tik_no in conjuntos_no_fiscales)
                {
                    // Unlike the fiscal blocks, these entries have no leading NewLine, so they
                    // follow one another without blank lines. Codes not listed append nothing, and
                    // their children are never read.
                    switch (tik_no.SelectSingleNode("codigoTipoComprobante").InnerText)
                    {

                        case "91":
                            // Prints the number range and count only. Types 902, 903, 907 and 917
                            // add an importe total line. The others, including this one, never
                            // read importeFinalComprobantes, so that child may be absent for them.
                            info = info + "91 remito r" + Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "901":
                            // Entries appear in the order their sets occur in the XML, not in code
                            // order.
                            info = info + "901 remito x"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "902":
                            // Reads importeFinalComprobantes as well. For example, "350.75" prints
                            // as "importe total: 350,75". If that child is missing here, the
                            // InnerText read throws.
                            info = info + "902 recibo x"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                           "importe total: " + tik_no.SelectSingleNode("importeFinalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "903":
                            info = info + "903 presupuesto x"+ Environment.NewLine +
                          "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                          "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                          "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                          "importe total: " + tik_no.SelectSingleNode("importeFinalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "907":
                            info = info + "907 comprobante donacion"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                           "importe total: " + tik_no.SelectSingleNode("importeFinalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "910":
                            info = info + "910 documento generico"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "911":
                            info = info + "911 cambio mercaderia"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "912":
                            info = info + "912 envio a domicilio"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "916":
                            info = info + "916 cuenta corriente"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "917":
                            info = info + "917 documento promocion"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine +
                           "importe total: " + tik_no.SelectSingleNode("importeFinalComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "918":
                            info = info + "918 ingerso estacionamiento"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                        case "941":
                            // Like 91, 910 and the other range-only types, this entry prints no
                            // amount. Its numbers still pass through the dot-to-comma replacement.
                            info = info + "941 total de ventas"+ Environment.NewLine +
                           "primer numero de comprobante: " + tik_no.SelectSingleNode("primerNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "ultimo numero de comprobante: " + tik_no.SelectSingleNode("ultimoNumeroComprobante").InnerText.Replace(".", ",") + Environment.NewLine +
                           "cantidad generados: " + tik_no.SelectSingleNode("cantidadComprobantes").InnerText.Replace(".", ",") + Environment.NewLine;
                            break;

                    }
                    
                }

                

            }
            

            // info has gathered every section appended above. For a file containing none of the
            // searched elements, it is still the empty string it started as.
            return info;
        }
    }

}
