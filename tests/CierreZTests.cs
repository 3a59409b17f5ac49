/*
 * Runs TestDLL.exe through Programa.Correr with a COM1.txt whose EpsonFPHostControl lines answer a
 * Z close or a reprint. It then checks the commands printed, the report rebuilt in Test.xml and
 * the text summary. The static helpers build an informeZ document from fixed numbers, with slots
 * for IVA and other-tax detail, for receipt-type sets and for non-fiscal sets. Descarga cuts that
 * document into the answer lines the download reads in order. Each test feeds a different slice of
 * the report and checks the summary lines, whose amounts use a decimal comma.
 */
using System.Linq;
using Xunit;

namespace TestDLL.Tests
{
    /// <summary>
    /// Jobs 8 and 11: the daily close and the Z reprint download the report's XML through the
    /// Epson control into Test.xml, and OUTEllix40f.txt gets the summary that Armarxml builds.
    /// </summary>
    public class CierreZTests
    {
        /// <summary>
        /// Arguments come in rate, amount pairs, and each pair becomes one subtotalIVA. An odd
        /// count makes tasasEImportes[i + 1] run past the end and throw IndexOutOfRangeException.
        /// With no arguments the array element is empty.
        /// </summary>
        static string SubtotalesIva(params string[] tasasEImportes)
        {
            string xml = "<arraySubtotalesIVA>";
            for (int i = 0; i < tasasEImportes.Length; i += 2)
                xml += "<subtotalIVA><porcentajeIVA>" + tasasEImportes[i] + "</porcentajeIVA><importe>" + tasasEImportes[i + 1] + "</importe></subtotalIVA>";
            return xml + "</arraySubtotalesIVA>";
        }

        /// <summary>
        /// Same pairing as SubtotalesIva, with the code and then the amount of each otroTributo.
        /// </summary>
        static string OtrosTributos(params string[] codigosEImportes)
        {
            string xml = "<arrayOtrosTributos>";
            for (int i = 0; i < codigosEImportes.Length; i += 2)
                xml += "<otroTributo><codigo>" + codigosEImportes[i] + "</codigo><importe>" + codigosEImportes[i + 1] + "</importe></otroTributo>";
            return xml + "</arrayOtrosTributos>";
        }

        /// <summary>
        /// Every set carries the same numbers: 41 to 42, 2 made, 1 cancelled, 1234.50 taxed and so
        /// on, which the summary assertions look for with a comma. detalle is spliced in just
        /// before the set's closing tag, so IVA or tax detail can sit inside a set.
        /// </summary>
        static string Conjunto(string codigo, string detalle = "")
        {
            return "<conjuntoComprobantesFiscales><codigoTipoComprobante>" + codigo + "</codigoTipoComprobante><primerNumeroComprobante>41</primerNumeroComprobante>"
                + "<ultimoNumeroComprobante>42</ultimoNumeroComprobante><cantidadComprobantes>2</cantidadComprobantes><cantidadComprobantesCancelados>1</cantidadComprobantesCancelados>"
                + "<importeTotalGravado>1234.50</importeTotalGravado><importeTotalNoGravado>0.75</importeTotalNoGravado><importeTotalExento>10.00</importeTotalExento>"
                + "<importeTotalDescuentosCod99>5.25</importeTotalDescuentosCod99><importeTotalComprobantes>1500.00</importeTotalComprobantes>" + detalle + "</conjuntoComprobantesFiscales>";
        }

        /// <summary>
        /// Non-fiscal sets number 1 to 3 with 3 made, and only the code and final amount vary, so a
        /// test can tell which codes print an amount line.
        /// </summary>
        static string NoFiscal(string codigo, string importe)
        {
            return "<conjuntoComprobantesNoFiscaHomo><codigoTipoComprobante>" + codigo + "</codigoTipoComprobante><primerNumeroComprobante>1</primerNumeroComprobante>"
                + "<ultimoNumeroComprobante>3</ultimoNumeroComprobante><cantidadComprobantes>3</cantidadComprobantes><importeFinalComprobantes>" + importe + "</importeFinalComprobantes></conjuntoComprobantesNoFiscaHomo>";
        }

        /// <summary>A Z report with the given global detail, receipt-type sets and non-fiscal part.</summary>
        static string InformeZ(string detalleGlobal, string conjuntos, string noFiscales = "")
        {
            // The summary tests expect these fixed values back: the issue date, point of sale 3, Z
            // number 7 and the global totals 4, 1, 2469.00, 1.50, 20.00, 10.50 and 3000.00.
            // detalleGlobal goes inside cierreZ, before the final total. The document holds no ';'
            // and no line break, which matters because COM1.txt is read a line at a time and each
            // answer line is split on ';'.
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><tns:informeZ xmlns:tns=\"urn:informeZ\"><fechaHoraEmisionInformeZ>2026-12-13T21:30:00</fechaHoraEmisionInformeZ>"
                + "<emisor><idImpositivoEmisor>1</idImpositivoEmisor><numeroPuntoVenta>3</numeroPuntoVenta></emisor>"
                + "<cierreZ><numeroZ>7</numeroZ><cantidadComprobantesFiscales>4</cantidadComprobantesFiscales><cantidadComprobantesCancelados>1</cantidadComprobantesCancelados>"
                + "<totalGravadoComprobantesFiscales>2469.00</totalGravadoComprobantesFiscales><totalNoGravadoComprobantesFiscales>1.50</totalNoGravadoComprobantesFiscales>"
                + "<totalExentoComprobantesFiscales>20.00</totalExentoComprobantesFiscales><totalDescuentosCod99ComprobantesFiscales>10.50</totalDescuentosCod99ComprobantesFiscales>"
                + detalleGlobal + "<importeTotalComprobantesFiscales>3000.00</importeTotalComprobantesFiscales></cierreZ>"
                + "<arrayConjuntosComprobantesFiscales>" + conjuntos + "</arrayConjuntosComprobantesFiscales>" + noFiscales + "</tns:informeZ>";
        }

        /// <summary>
        /// The printer's answers to the control for a download: the report comes in blocks of 300
        /// characters, field 2 "S" while more follows.
        /// </summary>
        static string Descarga(string xml)
        {
            // The first line answers the command that starts the download and the last answers the
            // one that ends it; neither carries fields. So the answer count is the block count
            // plus two.
            string com1 = "EpsonFPHostControl;\n";
            // Worked example: a 650-character report gives blocks at 0 and 300, each with 300
            // characters and field 2 S, because 300 and 600 are below 650. It then gives one block
            // at 600 with 50 characters and N. At exactly 600 characters the second block ends the
            // text and gets N.
            for (int i = 0; i < xml.Length; i += 300)
                com1 += "EpsonFPHostControl;1=" + xml.Substring(i, System.Math.Min(300, xml.Length - i)) + ";2=" + (i + 300 < xml.Length ? "S" : "N") + ";\n";
            return com1 + "EpsonFPHostControl;\n";
        }

        // The close command's answer gives Z number 7 in field 1.
        const string Cierre = "EpsonFPHostControl;1=7;\n";

        static string CierreZ(string xml)
        {
            // Cierre comes first in the file, so the close takes the first EpsonFPHostControl line
            // and the download takes the ones after it. This works because ImpresoraArchivo hands
            // out the lines of one name in file order.
            var z = Programa.Correr(Cierre + Descarga(xml), null, "z");
            Assert.Equal(0, z.Codigo);
            // Resultado is the text of OUTEllix40f.txt, or null when the run wrote none.
            return z.Resultado;
        }

        [Fact]
        public void CierreDiario()
        {
            // One 21% IVA subtotal and one set of code 83 make a small but complete report.
            string xml = InformeZ(SubtotalesIva("21.00", "42.00"), Conjunto("83"));

            // For a 650-character report, the operation count checked below is 3 + (650 + 299) /
            // 300 = 6: the close, the start, three blocks and the end.
            var z = Programa.Correr(Cierre + Descarga(xml), null, "z");

            Assert.Equal(0, z.Codigo);
            // Operaciones[0] is the close. The command after it opens the download and must end
            // with report type 080 and the Z number 7 that the close answered in field 1.
            Assert.EndsWith(";080;7;", z.Operaciones[1]);
            // The close, the start of the download, one command a block and the end.
            Assert.Equal(3 + (xml.Length + 299) / 300, z.Operaciones.Length);
            // Test.xml must equal the report exactly, so the blocks are joined with nothing added
            // or lost.
            Assert.Equal(xml, z.Archivo("Test.xml"));
            // The header takes the issue date as written in the XML, then a blank line, then point
            // of sale 3 and Z number 7.
            Assert.StartsWith("080 informe diario de cierre\nfecha emision: 2026-12-13T21:30:00\n\npv nro: 3\nz nro: 7\n", z.Resultado);
        }

        [Fact]
        public void ReimpresionDeUnZ()
        {
            string xml = InformeZ(SubtotalesIva("21.00", "42.00"), Conjunto("83"));

            // There is no Cierre line here: the Z number 17 comes from the input, and COM1.txt
            // only answers the download.
            var reimpresion = Programa.Correr(Descarga(xml), "[reimp];80;17;\n", "reimprimir");

            Assert.Equal(0, reimpresion.Codigo);
            // The reprint goes out first, in the Sam4sFiscalDriver form Nombre;Param=Valor. The
            // download then follows through the Epson control, with the type padded to three
            // digits, so 80 becomes 080.
            Assert.Equal("Reimprimir;CodigoTipo=80;Numero=17;", reimpresion.Operaciones[0]);
            Assert.EndsWith(";080;17;", reimpresion.Operaciones[1]);
            Assert.Equal(xml, reimpresion.Archivo("Test.xml"));
            Assert.StartsWith("080 informe diario de cierre\n", reimpresion.Resultado);
        }

        [Fact]
        public void ReimpresionDeOtroComprobante()
        {
            // The download answers are present but must go unused: for type 83 only the reprint is
            // sent, so neither Test.xml nor OUTEllix40f.txt appears.
            var reimpresion = Programa.Correr(Descarga(InformeZ("", Conjunto("83"))), "[reimp];83;17;\n", "reimprimir");

            Assert.Equal(0, reimpresion.Codigo);
            Assert.Equal(new[] { "Reimprimir;CodigoTipo=83;Numero=17;" }, reimpresion.Operaciones);
            Assert.Null(reimpresion.Archivo("Test.xml"));
            Assert.Null(reimpresion.Resultado);
        }

        [Fact]
        public void UnaSeccionPorTipoDeComprobanteConocido()
        {
            // Sets 83, 81 and 999 in that order; 999 must yield no section.
            string resumen = CierreZ(InformeZ("", Conjunto("83") + Conjunto("81") + Conjunto("999")));

            // Each section opens after a blank line and lists the set's numbering from Conjunto:
            // first 41, last 42, 2 made, 1 cancelled.
            Assert.Contains("\n\n083 tique\nprimer numero de comprobante: 41\nultimo numero de comprobante: 42\ncantidad generados: 2\ncantidad cancelados: 1\n", resumen);
            // The 081 heading keeps a space before its line break, and the assertion needs it.
            Assert.Contains("\n\n081 tique factura a \nprimer numero de comprobante: 41\n", resumen);
            // Sections follow the XML order, not the numeric order of the codes.
            Assert.True(resumen.IndexOf("083 tique\n") < resumen.IndexOf("081 tique factura a"));
            // Exactly two numbering blocks, one for 83 and one for 81, show that 999 added none.
            Assert.Equal(2, resumen.Split('\n').Count(l => l.StartsWith("primer numero de comprobante")));
            Assert.DoesNotContain("999", resumen);
        }

        [Fact]
        public void AlicuotasDeIva()
        {
            // Seven rate, amount pairs; the 19% pair is the one the summary must drop.
            string ivas = SubtotalesIva("21.00", "42.00", "27.00", "2.70", "10.50", "5.25", "0.0", "0.00", "5.00", "0.50", "2.50", "0.25", "19.00", "1.90");

            // The same detail goes both into cierreZ and into set 83, so two IVA blocks are
            // expected.
            string resumen = CierreZ(InformeZ(ivas, Conjunto("83", ivas)));

            // The expected order is 21, 10.50, 0, 27, 5, 2.50, which is not the input order, so
            // the summary lists rates in an order of its own. Points become commas, and the rate
            // 0.0 shows as 0,00.
            string lineas = "alicuota 21,00%: 42,00\nalicuota 10,50%: 5,25\nalicuota 0,00%: 0,00\nalicuota 27,00%: 2,70\nalicuota 5,00%: 0,50\nalicuota 2,50%: 0,25\n";
            // The two blocks differ only in their headings, which are written differently, with
            // and without trailing spaces and a blank line. Each heading must match character for
            // character.
            Assert.Contains("discrimiancion del iva \n" + lineas + "discrimiacion otros tributos \n", resumen);
            Assert.Contains("discrimiacion del iva\n" + lineas + "\ndiscirimiacion otros tributos\n", resumen);
            // 19,00 appearing anywhere would mean the unlisted rate was printed.
            Assert.DoesNotContain("19,00", resumen);
        }

        [Fact]
        public void OtrosTributosPorCodigo()
        {
            // Codes 1 to 11; the summary must name codes 1 to 10 and drop 11.
            string tributos = OtrosTributos("1", "1.10", "2", "2.20", "3", "3.30", "4", "4.40", "5", "5.50", "6", "6.60", "7", "7.70", "8", "8.80", "9", "9.90", "10", "10.10", "11", "11.11");

            string resumen = CierreZ(InformeZ(tributos, Conjunto("83", tributos)));

            // Codes are padded to two digits, so 1 becomes 01, and amounts take a comma. The two
            // blocks word code 10 differently, and each is matched as written.
            Assert.Contains("discrimiacion otros tributos \n01 impuestos nacionales: 1,10\n02 impuestos provinciales: 2,20\n03 impuestos municipales: 3,30\n"
                + "04 impuestos internos: 4,40\n05 iibb: 5,50\n06 percepcion de iva: 6,60\n07 percepcion iibb: 7,70\n"
                + "08 percepciones por impuestos municipales: 8,80\n09 otras percepciones: 9,90\n10 impuesto interno item: 10,10\n", resumen);
            Assert.Contains("discirimiacion otros tributos\n01 impuestos nacionales: 1,10\n02 impuestos provinciales: 2,20\n03 impuestos municipales: 3,30\n"
                + "04 impuestos internos: 4,40\n05 iibb: 5,50\n06 percepcion de iva: 6,60\n07 percepcion iibb: 7,70\n"
                + "08 percepciones por impuestos municipales: 8,80\n09 otras percepciones: 9,90\n10 impuestos interno item: 10,10\n", resumen);
            Assert.DoesNotContain("11,11", resumen);
        }

        [Fact]
        public void ImportesConComaDecimal()
        {
            // Set 82 carries no detail, so only its amounts and the global figures are under test.
            string resumen = CierreZ(InformeZ("", Conjunto("82")));

            Assert.Contains("082 tique factura b\n", resumen);
            // These are the set's amounts from Conjunto, with 1234.50 becoming 1234,50. The set
            // and global blocks word the exempt line differently, and each is matched exactly.
            Assert.Contains("importe gravado: 1234,50\nimporte no gravado: 0,75\nimporte excento: 10,00\ndescuentos: 5,25\nimporte total operaciones: 1500,00\n", resumen);
            // The global block comes from cierreZ: 4 fiscal receipts, 1 cancelled, and the totals
            // set in InformeZ.
            Assert.Contains("\ninformacion global\ncantidad comp. fiscales: 4\ncantidad cancelados: 1\nimporte gravado: 2469,00\nimporte no gravado: 1,50\n"
                + "importe exento: 20,00\ndescuentos: 10,50\n", resumen);
            Assert.Contains("\nimporte total comp. fiscales: 3000,00\n", resumen);
        }

        [Fact]
        public void ComprobantesNoFiscales()
        {
            // Seven non-fiscal sets in a chosen order; 901, 910 and 950 carry 99.99, an amount the
            // expected text never shows.
            string noFiscales = "<arrayConjuntosComprobantesNoFiscHomo>" + NoFiscal("902", "10.50") + NoFiscal("901", "99.99") + NoFiscal("903", "20.00")
                + NoFiscal("910", "99.99") + NoFiscal("907", "30.00") + NoFiscal("917", "40.00") + NoFiscal("950", "99.99") + "</arrayConjuntosComprobantesNoFiscHomo>";

            // With no fiscal sets and no detail, the non-fiscal part closes the summary.
            string resumen = CierreZ(InformeZ("", "", noFiscales));

            string numeracion = "primer numero de comprobante: 1\nultimo numero de comprobante: 3\ncantidad generados: 3\n";
            // Expected: sections in XML order, 950 dropped, and 901 and 910 printed without an
            // importe total line. The text ends with a blank line.
            Assert.EndsWith("\ncomprobantes no fiscales homologados\n"
                + "902 recibo x\n" + numeracion + "importe total: 10,50\n"
                + "901 remito x\n" + numeracion
                + "903 presupuesto x\n" + numeracion + "importe total: 20,00\n"
                + "910 documento generico\n" + numeracion
                + "907 comprobante donacion\n" + numeracion + "importe total: 30,00\n"
                + "917 documento promocion\n" + numeracion + "importe total: 40,00\n\n", resumen);
        }
    }
}
