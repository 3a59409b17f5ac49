/*
 * Turns semicolon-delimited text lines into fiscal printer operations on a shared
 * Sam4sFiscalDriver, and reports failures in an error file. Each enviar method cuts its line into
 * fields. For every operation it calls IFOpBegin with a name, sets the parameters and runs it with
 * IFOpSend(1), treating a result of 0 as failure. Both cmd_error overloads write OUTError.txt next
 * to the executable and end the process with exit code 1. A failed send or a caught exception
 * therefore stops the program rather than returning to the caller, and operations reach the
 * printer in the order these methods are called.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace TestDLL
{
    partial class Program
    {
        /// <summary>
        /// Writes the driver's last error code and description and the command name, then one line
        /// per status flag queried by name through IFOpStateGet. The previous file is deleted
        /// first, so the file holds only the latest failure.
        /// </summary>
        private static void cmd_error(string cmdname, Sam4sFiscalDriver drv)
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;

            // BaseDirectory ends with a directory separator, so plain concatenation gives a path
            // inside the executable's folder.
            string errorPath = exeDir + "OUTError.txt";

            if (File.Exists(errorPath))
                File.Delete(errorPath);

            using (StreamWriter sw = File.CreateText(errorPath))
            {
                // Write rather than WriteLine: the next call ends this line and adds one blank
                // line, because WriteLine(Environment.NewLine) emits the line break twice.
                sw.Write("Error  : " + drv.IFOpErrorGet() + " , " + drv.IFOpErrorDescGet() + ", " + cmdname);

                sw.WriteLine(Environment.NewLine);
                sw.WriteLine("OffLine: " + drv.IFOpStateGet("OffLine"));
                sw.WriteLine("PocoPapel: " + drv.IFOpStateGet("PocoPapel"));
                sw.WriteLine("GavetaAbierta: " + drv.IFOpStateGet("GavetaAbierta"));
                sw.WriteLine("SinPapel: " + drv.IFOpStateGet("SinPapel"));
                sw.WriteLine("ErrorImpresora: " + drv.IFOpStateGet("ErrorImpresora"));
                sw.WriteLine("MemoriaFiscalLlena: " + drv.IFOpStateGet("MemoriaFiscalLlena"));
                sw.WriteLine("MemoriaFiscalCasiLlena: " + drv.IFOpStateGet("MemoriaFiscalCasiLlena"));
                sw.WriteLine("Fiscalizada: " + drv.IFOpStateGet("Fiscalizada"));
                sw.WriteLine("DocumentoAbierto: " + drv.IFOpStateGet("DocumentoAbierto"));
                sw.WriteLine("DocumentoNoFiscalAbierto: " + drv.IFOpStateGet("DocumentoNoFiscalAbierto"));

                // Closing flushes the writer before Environment.Exit ends the process, so the
                // report is on disk when the program stops.
                sw.Close();

                // Exits with code 1 and never returns, so in every caller the return after a
                // failed IFOpSend is reached only when the send succeeded.
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Overload used when there is no driver status to report. The file holds only the given
        /// text, with no trailing line break, and the process exits with code 1 the same way.
        /// </summary>
        private static void cmd_error(string cmdname)
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;

            string errorPath = exeDir + "OUTError.txt";

            if (File.Exists(errorPath))
                File.Delete(errorPath);

            using (StreamWriter sw = File.CreateText(errorPath))
            {
                sw.Write(cmdname);

                sw.Close();

                Environment.Exit(1);
            }
        }
        /// <summary>
        /// Reads eight fields in order: description, quantity, price, IVA, adjustment rate, fixed
        /// internal tax amount, internal code and product code. It then sends them as one
        /// ItemVenta. Every field, including the last, must end with ';', and text after the eighth
        /// ';' is ignored. For example "Pen;2;1.5;21;0;0;A7;123;" gives Cantidad 2 and Precio 1.5
        /// when the current culture uses '.' as its decimal separator.
        /// </summary>
        private static bool enviarItems(string vLinea, Sam4sFiscalDriver drv)
        {
            try
            {
                // Field idiom used throughout: take the text before the first ';', then remove it
                // together with that ';'. If no ';' remains, IndexOf returns -1 and Substring
                // throws ArgumentOutOfRangeException, which lands in the catch below.
                string Descripcion = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double Cantidad = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double Precio = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double IVA = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double percImp = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double importeImp = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string codInterno = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string codProducto = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                // Parameters are set as text or as float to match the type each field was parsed
                // into.
                drv.IFOpBegin("ItemVenta");
                drv.IFOpParamSet("Descripcion", Descripcion);
                drv.IFOpParamFloatSet("Cantidad", Cantidad);
                drv.IFOpParamFloatSet("Precio", Precio);
                drv.IFOpParamFloatSet("IVA", IVA);
                drv.IFOpParamFloatSet("TasaAjuste", percImp);
                drv.IFOpParamFloatSet("MontoImpIntFijo", importeImp);
                drv.IFOpParamSet("CodigoInterno", codInterno);
                drv.IFOpParamSet("CodigoProducto", codProducto);

                // On a return of 0, cmd_error records the driver's error and state flags and
                // exits.
                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("ItemVenta", drv);
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions from parsing or from the driver calls are reported by their message
                // only, without querying the driver's state.
                cmd_error("Error al Enviar Item: " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Sends only the first field as a TextoFiscal line. The line must still contain a ';'
        /// after that text, and anything after it is ignored.
        /// </summary>
        private static bool enviarTextAdicional(string vLinea, Sam4sFiscalDriver drv)
        {
            try
            {
                string Descripcion = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                drv.IFOpBegin("TextoFiscal");
                drv.IFOpParamSet("Texto", Descripcion);

                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("TextoFiscal", drv);
                }

                return true;
            }
            catch (Exception e)
            {
                cmd_error("Error al Enviar TextoAdicional: " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Same idiom as enviarItems, but with five fields: description, quantity, price, IVA and
        /// internal code. They are sent as ItemBonificacion, without the two tax fields or a
        /// product code.
        /// </summary>
        private static bool enviarItemBonificacion(string vLinea, Sam4sFiscalDriver drv)
        {
            try
            {
                string Descripcion = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double Cantidad = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double Precio = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double IVA = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string codInterno = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                drv.IFOpBegin("ItemBonificacion");
                drv.IFOpParamSet("Descripcion", Descripcion);
                drv.IFOpParamFloatSet("Cantidad", Cantidad);
                drv.IFOpParamFloatSet("Precio", Precio);
                drv.IFOpParamFloatSet("IVA", IVA);
                drv.IFOpParamSet("CodigoInterno", codInterno);

                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("ItemBonificacion", drv);
                }

                return true;
            }
            catch (Exception e)
            {
                cmd_error("Error al Enviar Bonificacion: " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Expects two fields, description and amount. The amount is read as a double and sent as
        /// Monto.
        /// </summary>
        private static bool enviarDescuentoGral(string vLinea, Sam4sFiscalDriver drv)
        {
            try
            {
                string Descripcion = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                // The amount must also be followed by ';'; otherwise Substring throws and the
                // catch reports the failure.
                double Monto = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                drv.IFOpBegin("DescuentoGeneral");
                drv.IFOpParamSet("Descripcion", Descripcion);
                drv.IFOpParamFloatSet("Monto", Monto);

                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("DescuentoGeneral", drv);
                }

                return true;
            }
            catch (Exception e)
            {
                cmd_error("Error al Enviar Descuento: " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Reads a description, an integer type code and an amount, and sends them as OtroTributo.
        /// There is no try/catch here, so a missing ';' or a malformed number throws to the caller
        /// instead of writing OUTError.txt. Only a failed send goes through cmd_error.
        /// </summary>
        private static bool enviarOtroTributo(string vLinea, int comnum, Sam4sFiscalDriver drv)
        {
                string Descripcion = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                // Convert.ToInt32 accepts only a whole number; text such as "1.5" throws
                // FormatException.
                int TipoOtroTrib = Convert.ToInt32(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double Importe = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1); 
                
                drv.IFOpBegin("OtroTributo");
                drv.IFOpParamSet("Descripcion", Descripcion);
                drv.IFOpParamIntSet("CodigoTipo", TipoOtroTrib);
                drv.IFOpParamFloatSet("Monto", Importe);

                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("OtroTributo", drv);
                }

                return true;
        }


        /// <summary>
        /// Same two-field layout as enviarDescuentoGral (description, then amount), but sent as
        /// RecargoGeneral.
        /// </summary>
        private static bool enviarRecargoGral(string vLinea, Sam4sFiscalDriver drv)
        {
            try
            {
                string Descripcion = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                double Monto = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                drv.IFOpBegin("RecargoGeneral");
                drv.IFOpParamSet("Descripcion", Descripcion);
                drv.IFOpParamFloatSet("Monto", Monto);

                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("RecargoGeneral", drv);
                }

                return true;
            }
            catch (Exception e)
            {
                cmd_error("Error al Enviar Recargo: " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Opens the document named by vComando with customer data from eight fields. In both
        /// branches they are read in the same order: IVA responsibility, two business-name lines,
        /// document type, document number and three address lines.
        /// </summary>
        private static bool enviarCliente(string vLinea, string vComando, Sam4sFiscalDriver drv)
        {
            try
            {
                // For these five commands, the customer goes into a separate DatosTercero
                // operation that is sent first. The document is then begun with no parameters and
                // executed by the shared IFOpSend after the if/else. For example, "AbrirReciboX"
                // sends DatosTercero with Tipo 2, then AbrirReciboX.
                if ((vComando == "AbrirRemitoR") || (vComando == "AbrirRemitoX") || (vComando == "AbrirReciboX") || (vComando == "AbrirPresupuesto") || (vComando == "AbrirDonacion"))
                {
                    string cliRespIVA = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string cliRSocial1 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string cliRSocial2 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string cliTipoDoc = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string cliNroDoc = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string cliDom1 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string cliDom2 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string cliDom3 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);


                    drv.IFOpBegin("DatosTercero");

                    // Tipo is 0 only for AbrirPresupuesto; the other four commands use 2.
                    if (vComando == "AbrirPresupuesto")
                        drv.IFOpParamIntSet("Tipo", 0);
                    else
                        drv.IFOpParamIntSet("Tipo", 2);
                    
                    drv.IFOpParamSet("RazonSocial1", cliRSocial1);
                    drv.IFOpParamSet("RazonSocial2", cliRSocial2);
                    drv.IFOpParamSet("ResponsabilidadIVA", cliRespIVA);
                    drv.IFOpParamSet("TipoDocumento", cliTipoDoc);
                    drv.IFOpParamSet("NumeroDocumento", cliNroDoc);
                    drv.IFOpParamSet("Domicilio1", cliDom1);
                    drv.IFOpParamSet("Domicilio2", cliDom2);
                    drv.IFOpParamSet("Domicilio3", cliDom3);

                    // If this first send fails, cmd_error exits before the document operation is
                    // begun.
                    if (drv.IFOpSend(1) == 0)
                    {
                        cmd_error("DatosTercero", drv);
                    }

                    drv.IFOpBegin(vComando);
                }
                else
                {
                    // Every other command carries the customer as Cliente* parameters on the
                    // document operation itself.
                    string CliResp = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string CliRS1 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string CliRS2 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string CliTDoc = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string CliNDoc = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string CliDom1 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string CliDom2 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    string CliDom3 = vLinea.Substring(0, vLinea.IndexOf(";"));
                    vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                    drv.IFOpBegin(vComando);
                    drv.IFOpParamSet("ClienteResponsabilidad", CliResp);
                    drv.IFOpParamSet("ClienteRazonSocial1", CliRS1);
                    drv.IFOpParamSet("ClienteRazonSocial2", CliRS2);
                    drv.IFOpParamSet("ClienteTipoDocumento", CliTDoc);
                    drv.IFOpParamSet("ClienteNumeroDocumento", CliNDoc);
                    drv.IFOpParamSet("ClienteDomicilio1", CliDom1);
                    drv.IFOpParamSet("ClienteDomicilio2", CliDom2);
                    drv.IFOpParamSet("ClienteDomicilio3", CliDom3);
                }

                // Single send for both branches. When this step fails, the error file names
                // vComando, not DatosTercero.
                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error(vComando, drv);
                }

                return true;
            }
            catch (Exception e)
            {
                cmd_error("Error al Enviar Cliente: " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Reads three integers (type code, PV and number) and sends them as ComprobanteAsociado.
        /// </summary>
        private static bool enviarComprobanteAsociado(string vLinea, Sam4sFiscalDriver drv)
        {
            try
            {
                int codTipo = Convert.ToInt32(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                int codPV = Convert.ToInt32(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                // The third field is cut at the next ';' but not removed, since nothing is read
                // after it. The ';' is still required: "1;5;123" throws, while "1;5;123;" sends
                // Numero 123.
                int codNum = Convert.ToInt32(vLinea.Substring(0, vLinea.IndexOf(";")));

                drv.IFOpBegin("ComprobanteAsociado");
                drv.IFOpParamIntSet("CodigoTipo", codTipo);
                drv.IFOpParamIntSet("PV", codPV);
                drv.IFOpParamIntSet("Numero", codNum);

                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("ComprobanteAsociado", drv);
                }

                return true;
            }
            catch (Exception e)
            {
                cmd_error("Error al Enviar Comprobante Asociado: " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Reads an amount and a payment code and sends them as Pago. The code is passed as text
        /// through IFOpParamSet and is never parsed as a number.
        /// </summary>
        private static bool enviarPago(string vLinea, Sam4sFiscalDriver drv)
        {
            try
            {
                double importe = Convert.ToDouble(vLinea.Substring(0, vLinea.IndexOf(";")));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string pCod = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                drv.IFOpBegin("Pago");
                drv.IFOpParamFloatSet("Monto", importe);
                drv.IFOpParamSet("CodigoTipo", pCod);

                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("Pago", drv);
                }

                return true;
            }
            catch (Exception e)
            {
                cmd_error("Error al Enviar Pago: " + e.Message);

                return false;
            }
        }

        /// <summary>
        /// Sends standalone third-party data as DatosTercero. The first field is discarded; then
        /// come Tipo, two business-name lines, IVA responsibility, document type, document number
        /// and three address lines. Here IVA responsibility follows the names, whereas
        /// enviarCliente reads it first.
        /// </summary>
        private static bool enviarDatosTercero(string vLinea, Sam4sFiscalDriver drv)
        {
            try
            {
                // Drops the first field unread. A line with no ';' at all is left unchanged,
                // because IndexOf gives -1 and Remove(0, 0) removes nothing, so the next Substring
                // throws instead.
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string Tipo = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string cliRS1 = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string cliRS2 = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string cliRespIVA = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string cliTipoDoc = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string cliNroDoc = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string cliDom1 = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string cliDom2 = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);

                string cliDom3 = vLinea.Substring(0, vLinea.IndexOf(";"));
                vLinea = vLinea.Remove(0, vLinea.IndexOf(";") + 1);


                drv.IFOpBegin("DatosTercero");
                // Here Tipo comes from the input as text, while enviarCliente sets it as an
                // integer.
                drv.IFOpParamSet("Tipo", Tipo);
                drv.IFOpParamSet("RazonSocial1", cliRS1);
                drv.IFOpParamSet("RazonSocial2", cliRS2);
                drv.IFOpParamSet("ResponsabilidadIVA", cliRespIVA);
                drv.IFOpParamSet("TipoDocumento", cliTipoDoc);
                drv.IFOpParamSet("NumeroDocumento", cliNroDoc);
                drv.IFOpParamSet("Domicilio1", cliDom1);
                drv.IFOpParamSet("Domicilio2", cliDom2);
                drv.IFOpParamSet("Domicilio3", cliDom3);

                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("DatosTercero", drv);
                }

                return true;
            }
            catch (Exception e)
            {
                cmd_error("Error al Enviar Datos de Tercero: " + e.Message);

                return false;
            }
        }
    }
}
