/*
 * Runs one command against a device on a serial port. Main reads the port, baud rate and command
 * name from args, sets the baud rate and opens the port on the driver object sh, then branches on
 * the command. Document commands read tagged lines "[tag];field;...;" from IN_ellix40f.txt in the
 * base directory and pass each line's fields to helpers such as enviarItems, enviarPago or Cerrar.
 * Query commands read reply fields and write "name: value" lines to OUTEllix40f.txt. Every driver
 * operation runs in the order IFOpBegin, optional parameter sets, IFOpSend(1), then reply reads.
 * Problems go to OUTError.txt and the exit code.
 */
using System;
using System.IO;
using System.Collections.Generic;

using EpsonFPHostControlX;

namespace TestDLL
{
    partial class Program
    {
        /// <summary>
        /// Everything Main needs is held in locals, and the one driver object sh is shared by every
        /// case. One run therefore handles a single command name against a port opened once at the
        /// start. The int result is the process exit code: -1000 for missing arguments, 2 when the
        /// port cannot be set up, 3 for input-file or tag problems, and 0 when the switch finishes
        /// normally.
        /// </summary>
        static int Main(string[] args)
        {
            // path is the process's current working directory at start-up. Only the "z" and
            // "reimprimir" downloads use it, for Test.xml and their own OUTEllix40f.txt. It can
            // differ from Path, the executable's base folder that every other case uses. Bare file
            // names such as "Test.xml" or the report names in the download cases also resolve
            // against this same current directory.
            string path = System.IO.Directory.GetCurrentDirectory();
            // campo is scratch text. It receives the string form of each raw byte array before
            // that array is added as a data field, and later the text of each downloaded block
            // before it is written to Test.xml.
            string campo = "";
            // ok holds the bool result of each call on the second control in "z" and "reimprimir".
            // Every step reassigns it, and the chained "if (ok == true)" checks use it to skip
            // later steps once one call has returned false.
            bool ok;
            // pa starts empty and can hold an optional fourth or fifth argument. In the "z" case
            // it is overwritten with the first extra field of the device's reply and then used as
            // a data field of the download request.
            string pa = "";
            // Path is the application's base directory, which normally ends with a directory
            // separator, so file names are appended to it directly without Path.Combine. Inside
            // Main this local hides the System.IO.Path class name, which is why the code spells
            // out System.IO for file types in places.
            string Path = System.AppDomain.CurrentDomain.BaseDirectory;
            // Any OUTError.txt left by an earlier run is removed before anything else. A caller
            // that finds the file after this run can then treat it as written by this run.
            if (File.Exists(Path + "OUTError.txt"))
                File.Delete(Path + "OUTError.txt");

            // Three arguments are required: the port number, the baud rate and the command name.
            // With fewer, the usage text is written to OUTError.txt and the method returns before
            // sh is even created, so no port is touched.
            if (args.Length < 3)
            {
                // File.CreateText creates the file or truncates an existing one. The explicit
                // Close inside the using block and the disposal at its end both flush and release
                // the file.
                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                {
                    sw.WriteLine("Error: 999 insuficientes parámetros");
                    sw.WriteLine("Uso: test [numero_puerto] [baudios] [prueba]");
                    sw.WriteLine("Pruebas: info tique tnc factura credito debito recibo");
                    sw.WriteLine("generico interno voucher remitor remitox recibox presupuesto");
                    sw.WriteLine("donacion tiqueinfo printertest reimprimir cancel totalestique");
                    sw.WriteLine("config x z auditoria misc eventlog rptpend rptzdown");
                    sw.Close();
                }
                // -1000 separates argument errors from the port-setup failures, which return 2,
                // and from input-file or tag failures, which return 3, so a calling program can
                // tell them apart by exit code alone.
                return -1000;
            }
            // int.Parse throws FormatException for non-numeric port or baud text. Nothing here
            // catches it, so in that case the process ends with an unhandled exception instead of
            // writing OUTError.txt.
            int port = int.Parse(args[0]);
            int baudios = int.Parse(args[1]);
            // cmd1 picks the switch case below. C# string switches compare exactly and
            // case-sensitively, so "Info" or "TIQUE" fall through to the default case and return
            // 3.
            string cmd1 = args[2];
            // When five arguments are given, args[4] replaces args[3], so pa ends up holding the
            // last optional argument. For example, "test 1 9600 z A B" leaves pa as "B" until the
            // "z" case possibly overwrites it with the device's reply.
            if (args.Length > 3)
                pa = args[3];
            if (args.Length > 4)
                pa = args[4];

            // sh is created once and used by nearly every case below. Its baud rate is set before
            // its port is opened, and both steps come before the command switch, so every case can
            // send operations right away.
            Sam4sFiscalDriver sh = new Sam4sFiscalDriver();
            // SerialBaudSet and SerialPortOpen are treated as failed when they return 0. Each
            // failure rewrites OUTError.txt with its own numbered message (998 or 997) and returns
            // 2 without reaching the switch.
            if (sh.SerialBaudSet(baudios) == 0)
            {
                if (System.IO.File.Exists(Path + "OUTError.txt"))
                    System.IO.File.Delete(Path + "OUTError.txt");

                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                {
                    // The rejected baud value is appended to the message, so the caller can see
                    // which number failed without keeping its own record of the arguments.
                    sw.WriteLine("Error: 998 no se pudo configurar la velocidad " + baudios);
                    sw.Close();
                }
                return 2;
            }

            // port is the number parsed from args[0] and is passed to the driver as an int. The
            // same number later picks a COMn value in the "z" and "reimprimir" cases and is passed
            // to enviarOtroTributo.
            if (sh.SerialPortOpen(port) == 0)
            {
                if (System.IO.File.Exists(Path + "OUTError.txt"))
                    System.IO.File.Delete(Path + "OUTError.txt");

                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                {
                    // The port number is echoed in the message, the same way the baud rate is for
                    // error 998.
                    sw.WriteLine("Error: 997 no se pudo abrir el puerto serial " + port);
                    sw.Close();
                }
                return 2;
            }

            // Each case handles one command and then breaks to the final return. Cases that hit a
            // bad input file or tag return 3 directly. Command names without a case reach default,
            // which writes error 100.
            switch (cmd1)
            {

                // "info" sends eight operations one after another: Estado, CaracteristicasEquipo,
                // DatosContribuyente, DocumentoEnCurso, FechaHora, Ethernet, ConfiguracionUSB and
                // DescargasPendientes. Only Estado is sent before the output file is opened. Each
                // later operation is begun inside the using block, and its fields are written
                // right after its own IFOpSend.
                case "info":
                    // This begin, send, read pattern is used throughout. IFOpBegin names the
                    // operation, IFOpSend(1) runs it, and the reply fields are read by name before
                    // the next IFOpBegin starts another operation.
                    sh.IFOpBegin("Estado");
                    // A send result of 0 is handed to cmd_error with the operation name. Main
                    // itself does not return here, so once cmd_error returns, the reply fields
                    // below are still read and written whatever their content.
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("Estado", sh);
                    // The output file is deleted and then recreated, so after a successful run it
                    // holds only this run's answers.
                    if (File.Exists(Path + "OUTEllix40f.txt"))
                        File.Delete(Path + "OUTEllix40f.txt");

                    // The writer stays open while the later operations are sent, so the whole
                    // report is built in one pass and closed once at the end of the case.
                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        // The first two section headings are written in brackets. Later headings
                        // such as DatosContribuyente are written as plain words, so a program
                        // reading the file has to accept both forms.
                        sw.WriteLine("[Info]");
                        // The getter decides the value type. IFOpRetGet is used for date, time and
                        // text fields, IFOpRetIntGet for counters and IFOpRetFloatGet for amounts.
                        // When a getter returns a float or double, string concatenation formats it
                        // with the current culture, so 21.5 can appear as 21,5.
                        sw.WriteLine("FechaAperturaJornada: " + sh.IFOpRetGet("FechaAperturaJornada"));
                        sw.WriteLine("HoraAperturaJornada: " + sh.IFOpRetGet("HoraAperturaJornada"));
                        sw.WriteLine("NumeroUltimoZ: " + sh.IFOpRetIntGet("NumeroUltimoZ"));
                        sw.WriteLine("NumeroRegistro: " + sh.IFOpRetGet("NumeroRegistro"));
                        sw.WriteLine("Version: " + sh.IFOpRetGet("Version"));
                        sw.WriteLine("");
                        // All Estado fields have already been written above when this IFOpBegin
                        // starts the next operation, so each section stays tied to the reply it
                        // was read from.
                        sh.IFOpBegin("CaracteristicasEquipo");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("CaracteristicasEquipo", sh);
                        // The heading is written after the send, so if CaracteristicasEquipo fails
                        // the heading still appears, followed by whatever the getters return.
                        sw.WriteLine("[CaracteristicasEquipo]");
                        sw.WriteLine("AnchoTique: " + sh.IFOpRetIntGet("AnchoTique"));
                        sw.WriteLine("DigitosDecimales: " + sh.IFOpRetIntGet("DigitosDecimales"));
                        sw.WriteLine("ModeloVersion: " + sh.IFOpRetGet("ModeloVersion"));
                        sw.WriteLine("");
                        // DatosContribuyente is the third operation. Its reply supplies the
                        // taxpayer fields written in the block below.
                        sh.IFOpBegin("DatosContribuyente");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("DatosContribuyente", sh);
                        // This heading and the later ones are written without brackets, unlike
                        // [Info] and [CaracteristicasEquipo] above.
                        sw.WriteLine("DatosContribuyente");
                        sw.WriteLine("CUIT: " + sh.IFOpRetGet("CUIT"));
                        sw.WriteLine("PV: " + sh.IFOpRetGet("PV"));
                        sw.WriteLine("ResponsabilidadIVA: " + sh.IFOpRetGet("ResponsabilidadIVA"));
                        // IVAEstandar and the two maximum amounts are read as floats; every other
                        // field of this section is read as text.
                        sw.WriteLine("IVAEstandar: " + sh.IFOpRetFloatGet("IVAEstandar"));
                        sw.WriteLine("MaximoTiqueFactura: " + sh.IFOpRetFloatGet("MaximoTiqueFactura"));
                        sw.WriteLine("MaximoTique: " + sh.IFOpRetFloatGet("MaximoTique"));
                        sw.WriteLine("RazonSocial: " + sh.IFOpRetGet("RazonSocial"));
                        sw.WriteLine("TipoHabilitacion: " + sh.IFOpRetGet("TipoHabilitacion"));
                        sw.WriteLine("IngresosBrutos: " + sh.IFOpRetGet("IngresosBrutos"));
                        sw.WriteLine("InicioActividades: " + sh.IFOpRetGet("InicioActividades"));
                        sw.WriteLine("");
                        // DocumentoEnCurso is queried on the same connection. Its reply gives the
                        // document type and letter as text and the type code and number as
                        // integers.
                        sh.IFOpBegin("DocumentoEnCurso");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("DocumentoEnCurso", sh);
                        sw.WriteLine("DocumentoEnCurso");
                        sw.WriteLine("Tipo: " + sh.IFOpRetGet("Tipo"));
                        sw.WriteLine("Letra: " + sh.IFOpRetGet("Letra"));
                        sw.WriteLine("CodigoTipo: " + sh.IFOpRetIntGet("CodigoTipo"));
                        sw.WriteLine("Numero: " + sh.IFOpRetIntGet("Numero"));
                        sw.WriteLine("");
                        // In this section and the next three the heading is written before the
                        // operation is begun. A failed send therefore still leaves the heading in
                        // the file, followed by the getters' values.
                        sw.WriteLine("FechaHora");
                        sh.IFOpBegin("FechaHora");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("FechaHora", sh);
                        sw.WriteLine("Fecha: " + sh.IFOpRetGet("Fecha"));
                        sw.WriteLine("Hora: " + sh.IFOpRetGet("Hora"));
                        sw.WriteLine("");
                        sw.WriteLine("Ethernet");
                        // The Ethernet reply fields, the address, mask, gateway and MAC, are all
                        // read as text and written one per line.
                        sh.IFOpBegin("Ethernet");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("Ethernet", sh);
                        sw.WriteLine("DireccionIP: " + sh.IFOpRetGet("DireccionIP"));
                        sw.WriteLine("MascaraRed: " + sh.IFOpRetGet("MascaraRed"));
                        sw.WriteLine("PuertaEnlace: " + sh.IFOpRetGet("PuertaEnlace"));
                        sw.WriteLine("MAC: " + sh.IFOpRetGet("MAC"));
                        sw.WriteLine("");
                        sw.WriteLine("ConfiguracionUSB");
                        // ConfiguracionUSB returns a single field, Modo, written as text.
                        sh.IFOpBegin("ConfiguracionUSB");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("ConfiguracionUSB", sh);
                        sw.WriteLine("Modo: " + sh.IFOpRetGet("Modo"));
                        sw.WriteLine("");
                        sw.WriteLine("DescargasPendientes");
                        // Every DescargasPendientes field is read as text here, while the
                        // "rptpend" case reads two of the same fields as integers to drive its
                        // loop.
                        sh.IFOpBegin("DescargasPendientes");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("DescargasPendientes", sh);
                        sw.WriteLine("PrimerZPendiente: " + sh.IFOpRetGet("PrimerZPendiente"));
                        sw.WriteLine("FechaPrimerZPendiente: " + sh.IFOpRetGet("FechaPrimerZPendiente"));
                        sw.WriteLine("HoraPrimerZPendiente: " + sh.IFOpRetGet("HoraPrimerZPendiente"));
                        sw.WriteLine("UltimoZPendiente: " + sh.IFOpRetGet("UltimoZPendiente"));
                        sw.WriteLine("FechaUltimoZPendiente: " + sh.IFOpRetGet("FechaUltimoZPendiente"));
                        sw.WriteLine("HoraUltimoZPendiente: " + sh.IFOpRetGet("HoraUltimoZPendiente"));
                        sw.WriteLine("CantidadGeneracionesNoDescargadas: " + sh.IFOpRetGet("CantidadGeneracionesNoDescargadas"));
                        sw.WriteLine("PrimerGeneracionNoDescargada: " + sh.IFOpRetGet("PrimerGeneracionNoDescargada"));
                        sw.WriteLine("");
                        // Close flushes the report before the case breaks; disposal at the end of
                        // the using block would also do it.
                        sw.Close();
                    }

                    break;
                // "stateget" sends no operation at all. It reads ten status flags with
                // IFOpStateGet right after the port has been opened and writes each as "name:
                // value" with no heading. The output file is deleted first and then recreated.
                case "stateget":
                    if (File.Exists(Path + "OUTEllix40f.txt"))
                        File.Delete(Path + "OUTEllix40f.txt");

                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("OffLine: " + sh.IFOpStateGet("OffLine"));
                        sw.WriteLine("PocoPapel: " + sh.IFOpStateGet("PocoPapel"));
                        sw.WriteLine("GavetaAbierta: " + sh.IFOpStateGet("GavetaAbierta"));
                        sw.WriteLine("SinPapel: " + sh.IFOpStateGet("SinPapel"));
                        sw.WriteLine("ErrorImpresora: " + sh.IFOpStateGet("ErrorImpresora"));
                        sw.WriteLine("MemoriaFiscalLlena: " + sh.IFOpStateGet("MemoriaFiscalLlena"));
                        sw.WriteLine("MemoriaFiscalCasiLlena: " + sh.IFOpStateGet("MemoriaFiscalCasiLlena"));
                        sw.WriteLine("Fiscalizada: " + sh.IFOpStateGet("Fiscalizada"));
                        sw.WriteLine("DocumentoAbierto: " + sh.IFOpStateGet("DocumentoAbierto"));
                        sw.WriteLine("DocumentoNoFiscalAbierto: " + sh.IFOpStateGet("DocumentoNoFiscalAbierto"));
                    }

                    break;

                // "tique" sends AbrirTique before the first input line is handled. The lines then
                // add text, items, adjustments and payments to that document in file order.
                case "tique":
                    {

                        // The input file must exist in the base directory. Without it,
                        // OUTError.txt gets the message and 3 is returned, and because the check
                        // comes first, AbrirTique has not been sent yet.
                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        // Each loop pass handles one line, and every case reads the next line
                        // itself before its break. A new case that did not advance would repeat
                        // the same line forever.
                        StreamReader inputfile = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline = inputfile.ReadLine();
                        // AbrirTique is sent with no parameters, so no customer data reaches the
                        // device in this case.
                        sh.IFOpBegin("AbrirTique");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("AbrirTique", sh);

                        // The loop ends at end of file or at the first empty line. Any lines after
                        // a blank line are ignored. For example, with lines "[item];...", "" and
                        // "[cerrar];", the [cerrar] line is never read.
                        while (inputline != null && inputline != "")
                        {
                            string st = inputline;
                            // The tag is the text before the first ';'. A line without ';' makes
                            // IndexOf return -1, and Substring(0, -1) then throws
                            // ArgumentOutOfRangeException, which is not caught in Main.
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            switch (cmd)
                            {
                                // [cli] lines are accepted here but their fields are never sent,
                                // since AbrirTique has already been issued without customer data.
                                case "[cli]":
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[txtadd]":
                                    // Remove drops the tag and its ';', so the helper gets only
                                    // the fields. For example, "[txtadd];Hola;" becomes "Hola;". A
                                    // false result from the helper goes to cmd_error and then ends
                                    // the run with 3. Main sends nothing to cancel the open
                                    // document before returning.
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarTextAdicional(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[txtadd]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // Each [item] line is passed to enviarItems on its own, so items
                                // reach the device in the order they appear in the file.
                                case "[item]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItems(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[item]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // [bonif] lines go to enviarItemBonificacion. Their position in
                                // the file decides which earlier item they follow.
                                case "[bonif]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItemBonificacion(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[bonif]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // [descgral] passes its fields to enviarDescuentoGral. Like every
                                // helper here, it reports failure by returning false.
                                case "[descgral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarDescuentoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[descgral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // [recargral] passes its fields to enviarRecargoGral the same way.
                                case "[recargral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarRecargoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[recargral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // [pago] passes its fields to enviarPago. Several [pago] lines
                                // send several payments in order.
                                case "[pago]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarPago(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro [pago]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // [subinfo] and [cerrar] ignore the line's fields. Instead they
                                // receive Path, the base directory, along with sh.
                                case "[subinfo]":
                                    if (!Subtotal(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [subinfo]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                // After Cerrar the loop keeps reading, so any lines after [cerrar]
                                // are still handled and sent to the device.
                                case "[cerrar]":
                                    if (!Cerrar(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [cerrar]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                // Any other tag, including [otrotributo] in this case, writes the
                                // bad tag to OUTError.txt and returns 3 without calling cmd_error.
                                // For example, a line "[otrotributo];..." in a tique file stops
                                // processing at that line.
                                default:
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                    {
                                        sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                        sw.Close();
                                    }
                                    return 3;
                            }
                        }


                    }
                    // After the loop the case breaks to the final return 0. If the file had no
                    // [cerrar] line, Main sends nothing further for the document opened by
                    // AbrirTique.
                    break;

                // "tnc" follows "tique" but opens with AbrirTiqueNotaCredito and also accepts
                // [otrotributo]. This case has no braces of its own, and all switch sections share
                // one scope, so its locals use the numbered names inputfile1 and inputline1 to
                // avoid clashing with other cases.
                case "tnc":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    // Here the open operation is sent after the existence check but before the
                    // reader is created, so a missing file returns 3 before anything reaches the
                    // device.
                    sh.IFOpBegin("AbrirTiqueNotaCredito");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("AbrirTiqueNotaCredito", sh);

                    StreamReader inputfile1 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline1 = inputfile1.ReadLine();
                    // The loop has the same rules as in "tique": it stops at end of file or the
                    // first blank line, and each case reads its own next line.
                    while (inputline1 != null && inputline1 != "")
                    {
                        string st = inputline1;

                        // As in "tique", a line without ';' throws at this Substring.
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            // [cli] is skipped here too; AbrirTiqueNotaCredito was sent without
                            // customer data.
                            case "[cli]":
                                inputline1 = inputfile1.ReadLine();
                                break;
                            case "[txtadd]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarTextAdicional(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[txtadd]", sh);
                                    return 3;
                                }
                                inputline1 = inputfile1.ReadLine();
                                break;
                            // Items go to the credit-note ticket through the same enviarItems
                            // helper used by every document case.
                            case "[item]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItems(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[item]", sh);
                                    return 3;
                                }
                                inputline1 = inputfile1.ReadLine();
                                break;
                            case "[bonif]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItemBonificacion(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[bonif]", sh);
                                    return 3;
                                }
                                inputline1 = inputfile1.ReadLine();
                                break;
                            case "[descgral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarDescuentoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[descgral]", sh);
                                    return 3;
                                }
                                inputline1 = inputfile1.ReadLine();
                                break;
                            case "[recargral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarRecargoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[recargral]", sh);
                                    return 3;
                                }
                                inputline1 = inputfile1.ReadLine();
                                break;

                            // [otrotributo] passes the port number along with the fields.
                            // enviarOtroTributo is the only line helper that receives it.
                            case "[otrotributo]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarOtroTributo(st, port, sh))
                                {
                                    cmd_error("Error en datos de parametro [otrotributo]", sh);
                                    return 3;
                                }
                                inputline1 = inputfile1.ReadLine();
                                break;
                            case "[pago]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarPago(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [pago]", sh);
                                    return 3;
                                }
                                inputline1 = inputfile1.ReadLine();
                                break;
                            // [subinfo] and [cerrar] behave as in "tique" and take Path instead of
                            // line fields.
                            case "[subinfo]":
                                if (!Subtotal(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [subinfo]", sh);
                                    return 3;
                                }

                                inputline1 = inputfile1.ReadLine();
                                break;
                            case "[cerrar]":
                                if (!Cerrar(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [cerrar]", sh);
                                    return 3;
                                }

                                inputline1 = inputfile1.ReadLine();
                                break;
                            // Unknown tags write their name to OUTError.txt and return 3; whatever
                            // was already sent stays on the device.
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }
                    break;
                // "factura" sends no open operation itself. The only place an open operation name
                // appears is the [cli] handler, which passes "AbrirFactura" to enviarCliente. The
                // [cli] line's place in the file therefore decides when that name is handed over
                // relative to the items.
                case "factura":
                    {

                        // The file check comes first. A missing file returns 3 before any
                        // operation is sent.
                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        // The braces around this case let it reuse the names inputfile and
                        // inputline declared the same way in "tique".
                        StreamReader inputfile = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline = inputfile.ReadLine();
                        while (inputline != null && inputline != "")
                        {
                            string st = inputline;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            switch (cmd)
                            {

                                // enviarCliente receives the fields after the tag and the open
                                // operation name. The credit, debit, receipt, remito, budget and
                                // donation cases pass their own names through this same helper.
                                case "[cli]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarCliente(st, "AbrirFactura", sh))
                                    {
                                        cmd_error("Error en datos de parametro [cli]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // Text, item, adjustment, tax, payment, subtotal and close lines
                                // are handled exactly as in "tnc", with the same helpers and the
                                // same return 3 on failure.
                                case "[txtadd]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarTextAdicional(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[txtadd]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[item]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItems(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[item]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[bonif]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItemBonificacion(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[bonif]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[descgral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarDescuentoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[descgral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[recargral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarRecargoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[recargral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // Unlike "tique", invoices accept [otrotributo] lines, which also
                                // pass the port number.
                                case "[otrotributo]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarOtroTributo(st, port, sh))
                                    {
                                        cmd_error("Error en datos de parametro [otrotributo]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[pago]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarPago(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro [pago]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[subinfo]":
                                    if (!Subtotal(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [subinfo]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                // Cerrar receives Path; its false result is reported to cmd_error
                                // and ends the run with 3.
                                case "[cerrar]":
                                    if (!Cerrar(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [cerrar]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                // The default error names the bad tag but not the line number, so
                                // a caller finds the line by searching for the tag.
                                default:
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                    {
                                        sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                        sw.Close();
                                    }
                                    return 3;
                            }
                        }
                    }
                    break;

                // "credito" matches "factura" line for line, except that [cli] passes
                // "AbrirNotaCredito" to enviarCliente.
                case "credito":
                    {

                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        StreamReader inputfile = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline = inputfile.ReadLine();
                        while (inputline != null && inputline != "")
                        {
                            string st = inputline;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            switch (cmd)
                            {

                                case "[cli]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    // This call is the only place the credit-note open operation
                                    // name appears in the case.
                                    if (!enviarCliente(st, "AbrirNotaCredito", sh))
                                    {
                                        cmd_error("Error en datos de parametro [cli]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[txtadd]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarTextAdicional(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[txtadd]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // Items, adjustments, other taxes and payments follow the same
                                // dispatch as in "factura".
                                case "[item]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItems(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[item]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[bonif]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItemBonificacion(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[bonif]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[descgral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarDescuentoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[descgral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[recargral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarRecargoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[recargral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[otrotributo]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarOtroTributo(st, port, sh))
                                    {
                                        cmd_error("Error en datos de parametro [otrotributo]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[pago]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarPago(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro [pago]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[subinfo]":
                                    if (!Subtotal(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [subinfo]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                // [cerrar] passes Path to Cerrar, and reading continues
                                // afterwards.
                                case "[cerrar]":
                                    if (!Cerrar(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [cerrar]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                // Any tag outside the listed ones ends the run with 3.
                                default:
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                    {
                                        sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                        sw.Close();
                                    }
                                    return 3;
                            }
                        }
                    }
                    break;

                // "debito" matches "factura" except that [cli] passes "AbrirNotaDebito" to
                // enviarCliente.
                case "debito":
                    {

                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        StreamReader inputfile = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline = inputfile.ReadLine();
                        while (inputline != null && inputline != "")
                        {
                            string st = inputline;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            switch (cmd)
                            {

                                case "[cli]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    // The debit-note open operation name is handed to
                                    // enviarCliente together with the customer fields.
                                    if (!enviarCliente(st, "AbrirNotaDebito", sh))
                                    {
                                        cmd_error("Error en datos de parametro [cli]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[txtadd]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarTextAdicional(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[txtadd]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[item]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItems(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[item]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[bonif]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItemBonificacion(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[bonif]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[descgral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarDescuentoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[descgral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[recargral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarRecargoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[recargral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // [otrotributo] is accepted here, as in the other invoice-type
                                // cases.
                                case "[otrotributo]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarOtroTributo(st, port, sh))
                                    {
                                        cmd_error("Error en datos de parametro [otrotributo]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[pago]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarPago(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro [pago]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[subinfo]":
                                    if (!Subtotal(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [subinfo]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[cerrar]":
                                    if (!Cerrar(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [cerrar]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                // Unknown tags write their name to OUTError.txt and return 3.
                                default:
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                    {
                                        sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                        sw.Close();
                                    }
                                    return 3;
                            }
                        }
                    }
                    break;

                // "recibo" matches "factura" except that [cli] passes "AbrirRecibo".
                case "recibo":

                    {
                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        StreamReader inputfile = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline = inputfile.ReadLine();
                        while (inputline != null && inputline != "")
                        {
                            string st = inputline;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            switch (cmd)
                            {

                                case "[cli]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    // The receipt open operation name reaches the device only
                                    // through this enviarCliente call.
                                    if (!enviarCliente(st, "AbrirRecibo", sh))
                                    {
                                        cmd_error("Error en datos de parametro [cli]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[txtadd]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarTextAdicional(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[txtadd]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[item]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItems(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[item]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[bonif]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarItemBonificacion(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[bonif]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[descgral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarDescuentoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[descgral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[recargral]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarRecargoGral(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro[recargral]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                // Receipts also accept [otrotributo] with the port number.
                                case "[otrotributo]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarOtroTributo(st, port, sh))
                                    {
                                        cmd_error("Error en datos de parametro [otrotributo]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[pago]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    if (!enviarPago(st, sh))
                                    {
                                        cmd_error("Error en datos de parametro [pago]", sh);
                                        return 3;
                                    }
                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[subinfo]":
                                    if (!Subtotal(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [subinfo]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                case "[cerrar]":
                                    if (!Cerrar(Path, sh))
                                    {
                                        cmd_error("Error en datos de parametro [cerrar]", sh);
                                        return 3;
                                    }

                                    inputline = inputfile.ReadLine();
                                    break;
                                // As elsewhere, an unknown tag stops the run at that line.
                                default:
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                    {
                                        sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                        sw.Close();
                                    }
                                    return 3;
                            }
                        }
                    }
                    break;


                // "generico" builds a non-fiscal document. AbrirDocGenerico is sent before
                // reading, only [texto] lines are sent, and lines with other tags are skipped
                // without error, unlike the document cases above. Cerrar is always sent after the
                // loop.
                case "generico":
                    {

                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }
                        // The open is sent after the existence check, so a missing file returns 3
                        // before anything is printed.
                        sh.IFOpBegin("AbrirDocGenerico");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("AbrirDocGenerico", sh);
                        StreamReader inputfile = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline = inputfile.ReadLine();
                        while (inputline != null && inputline != "")
                        {
                            string st = inputline;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            if (cmd == "[texto]")
                            {
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // The text is the field between the tag's ';' and the next ';'.
                                // For example, "[texto];Gracias;" sends "Gracias". A line
                                // "[texto];Gracias" with no closing ';' throws at this Substring.
                                string texto = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // Each [texto] line becomes one TextoNoFiscal operation with a
                                // single Texto parameter.
                                sh.IFOpBegin("TextoNoFiscal");
                                sh.IFOpParamSet("Texto", texto);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("TextoNoFiscal", sh);
                            }
                            // The next line is read outside the if, so lines with other tags are
                            // passed over rather than rejected.
                            inputline = inputfile.ReadLine();
                        }
                        // Cerrar is sent even when the file held no [texto] line at all.
                        sh.IFOpBegin("Cerrar");
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("Cerrar", sh);

                        // Old output is deleted so the file shows only this document's number.
                        if (File.Exists(Path + "OUTEllix40f.txt"))
                            File.Delete(Path + "OUTEllix40f.txt");

                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                        {
                            // Numero and CodigoTipo are read from the Cerrar reply, the last
                            // operation sent. The explicit ToString gives the same text that plain
                            // concatenation would.
                            sw.WriteLine("Numero: " + sh.IFOpRetIntGet("Numero").ToString());
                            sw.WriteLine("CodigoTipo: " + sh.IFOpRetIntGet("CodigoTipo").ToString());
                            sw.Close();
                        }


                    }

                    break;

                // "remitor" reads third-party data from [daterce] lines instead of [cli] and
                // passes "AbrirRemitoR" to enviarCliente. The tag must match "[daterce]" exactly
                // in lower case, even though the error text spells it "[DaTerce]".
                case "remitor":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    // inputfile2 and inputline2 are numbered because this case has no braces and
                    // shares the switch scope.
                    StreamReader inputfile2 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline2 = inputfile2.ReadLine();
                    while (inputline2 != null && inputline2 != "")
                    {
                        string st = inputline2;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {

                            case "[daterce]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // enviarCliente is reused for third-party data with the remito
                                // open operation name.
                                if (!enviarCliente(st, "AbrirRemitoR", sh))
                                {
                                    cmd_error("Error en datos de parametro [DaTerce]", sh);
                                    return 3;
                                }
                                inputline2 = inputfile2.ReadLine();
                                break;
                            case "[txtadd]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarTextAdicional(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[txtadd]", sh);
                                    return 3;
                                }
                                inputline2 = inputfile2.ReadLine();
                                break;
                            // The remaining tags are handled as in "factura", including
                            // [otrotributo] and the subtotal and close lines.
                            case "[item]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItems(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[item]", sh);
                                    return 3;
                                }
                                inputline2 = inputfile2.ReadLine();
                                break;
                            case "[bonif]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItemBonificacion(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[bonif]", sh);
                                    return 3;
                                }
                                inputline2 = inputfile2.ReadLine();
                                break;
                            case "[descgral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarDescuentoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[descgral]", sh);
                                    return 3;
                                }
                                inputline2 = inputfile2.ReadLine();
                                break;
                            case "[recargral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarRecargoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[recargral]", sh);
                                    return 3;
                                }
                                inputline2 = inputfile2.ReadLine();
                                break;
                            case "[otrotributo]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarOtroTributo(st, port, sh))
                                {
                                    cmd_error("Error en datos de parametro [otrotributo]", sh);
                                    return 3;
                                }
                                inputline2 = inputfile2.ReadLine();
                                break;
                            case "[pago]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarPago(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [pago]", sh);
                                    return 3;
                                }
                                inputline2 = inputfile2.ReadLine();
                                break;
                            case "[subinfo]":
                                if (!Subtotal(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [subinfo]", sh);
                                    return 3;
                                }

                                inputline2 = inputfile2.ReadLine();
                                break;
                            case "[cerrar]":
                                if (!Cerrar(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [cerrar]", sh);
                                    return 3;
                                }

                                inputline2 = inputfile2.ReadLine();
                                break;
                            // Unknown tags, including [cli] in this case, return 3.
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "remitox" matches "remitor" except that [daterce] passes "AbrirRemitoX". Its
                // locals are numbered 3.
                case "remitox":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile3 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline3 = inputfile3.ReadLine();
                    while (inputline3 != null && inputline3 != "")
                    {
                        string st = inputline3;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {

                            case "[daterce]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // This is the only difference from "remitor": the open operation
                                // name handed to enviarCliente.
                                if (!enviarCliente(st, "AbrirRemitoX", sh))
                                {
                                    cmd_error("Error en datos de parametro [DaTerce]", sh);
                                    return 3;
                                }
                                inputline3 = inputfile3.ReadLine();
                                break;
                            case "[txtadd]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarTextAdicional(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[txtadd]", sh);
                                    return 3;
                                }
                                inputline3 = inputfile3.ReadLine();
                                break;
                            case "[item]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItems(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[item]", sh);
                                    return 3;
                                }
                                inputline3 = inputfile3.ReadLine();
                                break;
                            case "[bonif]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItemBonificacion(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[bonif]", sh);
                                    return 3;
                                }
                                inputline3 = inputfile3.ReadLine();
                                break;
                            case "[descgral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarDescuentoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[descgral]", sh);
                                    return 3;
                                }
                                inputline3 = inputfile3.ReadLine();
                                break;
                            case "[recargral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarRecargoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[recargral]", sh);
                                    return 3;
                                }
                                inputline3 = inputfile3.ReadLine();
                                break;
                            case "[otrotributo]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarOtroTributo(st, port, sh))
                                {
                                    cmd_error("Error en datos de parametro [otrotributo]", sh);
                                    return 3;
                                }
                                inputline3 = inputfile3.ReadLine();
                                break;
                            case "[pago]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarPago(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [pago]", sh);
                                    return 3;
                                }
                                inputline3 = inputfile3.ReadLine();
                                break;
                            case "[subinfo]":
                                if (!Subtotal(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [subinfo]", sh);
                                    return 3;
                                }

                                inputline3 = inputfile3.ReadLine();
                                break;
                            case "[cerrar]":
                                if (!Cerrar(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [cerrar]", sh);
                                    return 3;
                                }

                                inputline3 = inputfile3.ReadLine();
                                break;
                            // Unknown tags, including [cli], return 3 here too.
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }
                    break;
                // "recibox" matches "remitox" with "AbrirReciboX", but it has no [otrotributo]
                // case, so such a line falls to default and returns 3.
                case "recibox":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile4 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline4 = inputfile4.ReadLine();
                    while (inputline4 != null && inputline4 != "")
                    {
                        string st = inputline4;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {

                            case "[daterce]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // The open operation name for this receipt type is passed with the
                                // [daterce] fields.
                                if (!enviarCliente(st, "AbrirReciboX", sh))
                                {
                                    cmd_error("Error en datos de parametro [DaTerce]", sh);
                                    return 3;
                                }
                                inputline4 = inputfile4.ReadLine();
                                break;
                            case "[txtadd]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarTextAdicional(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[txtadd]", sh);
                                    return 3;
                                }
                                inputline4 = inputfile4.ReadLine();
                                break;
                            case "[item]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItems(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[item]", sh);
                                    return 3;
                                }
                                inputline4 = inputfile4.ReadLine();
                                break;
                            case "[bonif]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItemBonificacion(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[bonif]", sh);
                                    return 3;
                                }
                                inputline4 = inputfile4.ReadLine();
                                break;
                            case "[descgral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarDescuentoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[descgral]", sh);
                                    return 3;
                                }
                                inputline4 = inputfile4.ReadLine();
                                break;
                            case "[recargral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarRecargoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[recargral]", sh);
                                    return 3;
                                }
                                inputline4 = inputfile4.ReadLine();
                                break;

                            case "[pago]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarPago(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [pago]", sh);
                                    return 3;
                                }
                                inputline4 = inputfile4.ReadLine();
                                break;
                            case "[subinfo]":
                                if (!Subtotal(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [subinfo]", sh);
                                    return 3;
                                }

                                inputline4 = inputfile4.ReadLine();
                                break;
                            case "[cerrar]":
                                if (!Cerrar(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [cerrar]", sh);
                                    return 3;
                                }

                                inputline4 = inputfile4.ReadLine();
                                break;
                            // Unknown tags, [otrotributo] among them in this case, write their
                            // name to OUTError.txt and return 3.
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "presupuesto" follows "remitor" with "AbrirPresupuesto", and it also accepts
                // [otrotributo].
                case "presupuesto":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile5 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline5 = inputfile5.ReadLine();
                    while (inputline5 != null && inputline5 != "")
                    {
                        string st = inputline5;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {

                            case "[daterce]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // The budget open operation name reaches the device through
                                // enviarCliente with the [daterce] fields.
                                if (!enviarCliente(st, "AbrirPresupuesto", sh))
                                {
                                    cmd_error("Error en datos de parametro [daterce]", sh);
                                    return 3;
                                }
                                inputline5 = inputfile5.ReadLine();
                                break;
                            case "[txtadd]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarTextAdicional(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[txtadd]", sh);
                                    return 3;
                                }
                                inputline5 = inputfile5.ReadLine();
                                break;
                            case "[item]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItems(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[item]", sh);
                                    return 3;
                                }
                                inputline5 = inputfile5.ReadLine();
                                break;
                            case "[bonif]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItemBonificacion(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[bonif]", sh);
                                    return 3;
                                }
                                inputline5 = inputfile5.ReadLine();
                                break;
                            case "[descgral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarDescuentoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[descgral]", sh);
                                    return 3;
                                }
                                inputline5 = inputfile5.ReadLine();
                                break;
                            case "[recargral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarRecargoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[recargral]", sh);
                                    return 3;
                                }
                                inputline5 = inputfile5.ReadLine();
                                break;
                            case "[otrotributo]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarOtroTributo(st, port, sh))
                                {
                                    cmd_error("Error en datos de parametro [otrotributo]", sh);
                                    return 3;
                                }
                                inputline5 = inputfile5.ReadLine();
                                break;
                            case "[pago]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarPago(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [pago]", sh);
                                    return 3;
                                }
                                inputline5 = inputfile5.ReadLine();
                                break;
                            case "[subinfo]":
                                if (!Subtotal(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [subinfo]", sh);
                                    return 3;
                                }

                                inputline5 = inputfile5.ReadLine();
                                break;
                            case "[cerrar]":
                                if (!Cerrar(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [cerrar]", sh);
                                    return 3;
                                }

                                inputline5 = inputfile5.ReadLine();
                                break;
                            // Unknown tags return 3.
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "donacion" follows "remitor" with "AbrirDonacion", and it also accepts
                // [otrotributo].
                case "donacion":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile6 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline6 = inputfile6.ReadLine();
                    while (inputline6 != null && inputline6 != "")
                    {
                        string st = inputline6;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {

                            case "[daterce]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // The donation open operation name is passed together with the
                                // [daterce] fields.
                                if (!enviarCliente(st, "AbrirDonacion", sh))
                                {
                                    cmd_error("Error en datos de parametro [DaTerce]", sh);
                                    return 3;
                                }
                                inputline6 = inputfile6.ReadLine();
                                break;
                            case "[txtadd]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarTextAdicional(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[txtadd]", sh);
                                    return 3;
                                }
                                inputline6 = inputfile6.ReadLine();
                                break;
                            case "[item]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItems(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[item]", sh);
                                    return 3;
                                }
                                inputline6 = inputfile6.ReadLine();
                                break;
                            case "[bonif]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItemBonificacion(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[bonif]", sh);
                                    return 3;
                                }
                                inputline6 = inputfile6.ReadLine();
                                break;
                            case "[descgral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarDescuentoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[descgral]", sh);
                                    return 3;
                                }
                                inputline6 = inputfile6.ReadLine();
                                break;
                            case "[recargral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarRecargoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro[recargral]", sh);
                                    return 3;
                                }
                                inputline6 = inputfile6.ReadLine();
                                break;
                            case "[otrotributo]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarOtroTributo(st, port, sh))
                                {
                                    cmd_error("Error en datos de parametro [otrotributo]", sh);
                                    return 3;
                                }
                                inputline6 = inputfile6.ReadLine();
                                break;
                            case "[pago]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarPago(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [pago]", sh);
                                    return 3;
                                }
                                inputline6 = inputfile6.ReadLine();
                                break;
                            case "[subinfo]":
                                if (!Subtotal(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [subinfo]", sh);
                                    return 3;
                                }

                                inputline6 = inputfile6.ReadLine();
                                break;
                            case "[cerrar]":
                                if (!Cerrar(Path, sh))
                                {
                                    cmd_error("Error en datos de parametro [cerrar]", sh);
                                    return 3;
                                }

                                inputline6 = inputfile6.ReadLine();
                                break;
                            // Unknown tags return 3.
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "tiqueinfo" sends one operation with no parameters and writes no output file.
                // Its outcome shows only through cmd_error, and the exit code is 0.
                case "tiqueinfo":
                    sh.IFOpBegin("ImprimirInformacion");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("ImprimirInformacion", sh);
                    break;
                // The case label is "pruebaimpresor" while the operation sent is
                // ImprimirPruebaImpresora. Like "tiqueinfo", it writes no output file.
                case "pruebaimpresor":
                    sh.IFOpBegin("ImprimirPruebaImpresora");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("ImprimirPruebaImpresora", sh);
                    break;
                // "cancelar" sends Cancelar with no parameters and no input file, so whatever
                // document sh has open is the one the device receives it for.
                case "cancelar":
                    sh.IFOpBegin("Cancelar");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("Cancelar", sh);
                    break;
                // "reimprimir" reads "[reimp];codigoTipo;numero;" lines and sends Reimprimir with
                // both values as text. When codigoTipo is exactly "80", it also downloads data
                // through a second control into Test.xml and writes the converted result to
                // OUTEllix40f.txt.
                case "reimprimir":
                    {
                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        StreamReader inputfile7 = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline7 = inputfile7.ReadLine();
                        while (inputline7 != null && inputline7 != "")
                        {
                            string st = inputline7;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            if (cmd == "[reimp]")
                            {
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // Fields are cut one at a time. For example, "[reimp];80;123;"
                                // becomes "80;123;" after the tag, giving codigoTipo "80", then
                                // "123;" giving numero "123". Both fields need a closing ';'.
                                string codigoTipo = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                string numero = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);

                                // Both parameters are set as strings with IFOpParamSet, not as
                                // ints.
                                sh.IFOpBegin("Reimprimir");
                                sh.IFOpParamSet("CodigoTipo", codigoTipo);
                                sh.IFOpParamSet("Numero", numero);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("Reimprimir", sh);

                                // This is a string comparison, so "080" or " 80" does not start
                                // the download; only "80" does.
                                if (codigoTipo == "80")
                                {
                                    // sh's serial port is closed before the second control opens
                                    // the same COM port, so the two objects never hold it at the
                                    // same time.
                                    sh.SerialPortClose();
                                    ok = true;
                                    EpsonFPHostControl ft = new EpsonFPHostControl();
                                    // The second control always runs at 9600 baud, whatever rate
                                    // was given in args[1].
                                    ft.BaudRate = TxBaudRate.TXB_9600BPS;
                                    // Port numbers 1 to 16 map to COM1 to COM16. Any other number
                                    // matches no case, and CommPort keeps whatever value the
                                    // control starts with.
                                    switch (port)
                                    {
                                        case 1:
                                            ft.CommPort = TxCommPort.TXCP_COMM1;
                                            break;
                                        case 2:
                                            ft.CommPort = TxCommPort.TXCP_COMM2;
                                            break;
                                        case 3:
                                            ft.CommPort = TxCommPort.TXCP_COMM3;
                                            break;
                                        case 4:
                                            ft.CommPort = TxCommPort.TXCP_COMM4;
                                            break;
                                        case 5:
                                            ft.CommPort = TxCommPort.TXCP_COMM5;
                                            break;
                                        case 6:
                                            ft.CommPort = TxCommPort.TXCP_COMM6;
                                            break;
                                        case 7:
                                            ft.CommPort = TxCommPort.TXCP_COMM7;
                                            break;
                                        case 8:
                                            ft.CommPort = TxCommPort.TXCP_COMM8;
                                            break;
                                        case 9:
                                            ft.CommPort = TxCommPort.TXCP_COMM9;
                                            break;
                                        case 10:
                                            ft.CommPort = TxCommPort.TXCP_COMM10;
                                            break;
                                        case 11:
                                            ft.CommPort = TxCommPort.TXCP_COMM11;
                                            break;
                                        case 12:
                                            ft.CommPort = TxCommPort.TXCP_COMM12;
                                            break;
                                        case 13:
                                            ft.CommPort = TxCommPort.TXCP_COMM13;
                                            break;
                                        case 14:
                                            ft.CommPort = TxCommPort.TXCP_COMM14;
                                            break;
                                        case 15:
                                            ft.CommPort = TxCommPort.TXCP_COMM15;
                                            break;
                                        case 16:
                                            ft.CommPort = TxCommPort.TXCP_COMM16;
                                            break;
                                    }
                                    ft.ProtocolType = TxProtocolType.TXPT_VERBOSE;
                                    // ok from OpenPort is overwritten by the first AddDataField
                                    // below, so only the add results gate the later steps.
                                    ok = ft.OpenPort();

                                    // The byte pair is turned into text with Encoding.Default and
                                    // added as the first data field. Encoding.Default is the
                                    // system ANSI code page on .NET Framework and UTF-8 on .NET
                                    // Core and later, so the text made from a byte above 127
                                    // depends on the runtime.
                                    byte[] comenzarDescarga = { 8, 240 };
                                    campo = System.Text.Encoding.Default.GetString(comenzarDescarga);
                                    ok = ft.AddDataField(campo);
                                    // extension is two zero bytes converted the same way. The
                                    // fields then run in this order: the command text, extension,
                                    // "080" and numero. Each add runs only if the previous one
                                    // returned true.
                                    byte[] extension = new byte[2];
                                    campo = System.Text.Encoding.Default.GetString(extension);
                                    if (ok == true)
                                        ok = ft.AddDataField(campo);
                                    if (ok == true)
                                        ok = ft.AddDataField("080");
                                    if (ok == true)
                                        ok = ft.AddDataField(numero);
                                    // The command is sent only if every add succeeded, but FPDelay
                                    // is called with the control and 200 either way.
                                    if (ok == true)
                                        ok = ft.SendCommand();
                                    FPDelay(ft, 200);
                                    // Test.xml is created under the current directory; a
                                    // StreamWriter built from a path overwrites any existing file.
                                    StreamWriter sw = new StreamWriter(path + "\\Test.xml");
                                    string continuar = "S";
                                    // continuar starts as "S" so the loop runs at least once. Each
                                    // pass sends a block request, takes the block from extra field
                                    // 1 and whether to continue from extra field 2. The loop goes
                                    // on only while that field is exactly "S".
                                    while (continuar == "S")
                                    {
                                        byte[] descargarBloque = { 8, 244 };
                                        campo = System.Text.Encoding.Default.GetString(descargarBloque);
                                        ok = ft.AddDataField(campo);
                                        byte[] extensionBloque = new byte[2];
                                        campo = System.Text.Encoding.Default.GetString(extensionBloque);
                                        if (ok == true)
                                            ok = ft.SendCommand();
                                        FPDelay(ft, 200);
                                        // campo is reused to hold the block text, so the converted
                                        // extensionBloque value above is replaced before it is
                                        // used.
                                        campo = ft.GetExtraField(1);
                                        continuar = ft.GetExtraField(2);
                                        // Write rather than WriteLine joins the blocks with no
                                        // separators, so Test.xml is their exact concatenation.
                                        sw.Write(campo);
                                    }
                                    // Test.xml is closed before the finishing command is sent and
                                    // before Armarxml reads it.
                                    sw.Close();
                                    // The finishing byte pair is converted and added the same way
                                    // as the starting pair, then sent if the add succeeded.
                                    byte[] finalizarDescarga = { 8, 245 };
                                    campo = System.Text.Encoding.Default.GetString(finalizarDescarga);
                                    ok = ft.AddDataField(campo);
                                    byte[] extensionFin = new byte[2];
                                    campo = System.Text.Encoding.Default.GetString(extensionFin);
                                    if (ok == true)
                                        ok = ft.SendCommand();
                                    FPDelay(ft, 200);
                                    // path1 is in the current directory, not in Path, so this
                                    // OUTEllix40f.txt may sit in a different folder from the one
                                    // the other cases write.
                                    string path1 = path + "\\OUTEllix40f.txt";
                                    if (File.Exists(path1))
                                        File.Delete(path1);

                                    StreamWriter sw1 = new StreamWriter(path1);
                                    // Armarxml receives the bare name "Test.xml". A relative name
                                    // resolves against the current directory, the same folder
                                    // written above, and its result becomes the whole content of
                                    // OUTEllix40f.txt.
                                    sw1.WriteLine(Armarxml("Test.xml"));
                                    sw1.Close();
                                    // The second control's port is released before the next input
                                    // line is read.
                                    ft.ClosePort();
                                }

                            }

                            // The next line is read outside the if, so lines that are not [reimp]
                            // are skipped without error.
                            inputline7 = inputfile7.ReadLine();
                        }
                    }

                    break;

                // "totalestique" writes four operations' replies for CodigoTipo 83. The file is
                // not deleted first, but CreateText truncates it. Sub-lines are indented with one
                // space under their headings.
                case "totalestique":

                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("ContadoresTique");
                        sh.IFOpBegin("Contadores");
                        // Parameters are set after IFOpBegin and before IFOpSend. CodigoTipo 83 is
                        // set again for each of the four operations rather than once.
                        sh.IFOpParamIntSet("CodigoTipo", 83);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("Contadores", sh);
                        // NumeroUltimoDocumento comes from the Contadores reply and is written
                        // before TotalesJornada is begun.
                        sw.WriteLine(" NumeroUltimoDocumento: " + sh.IFOpRetIntGet("NumeroUltimoDocumento"));
                        sw.WriteLine(" TotalesJornada");
                        // TotalesJornada gives the opening date and time, counts of issued and
                        // cancelled documents, and the totals.
                        sh.IFOpBegin("TotalesJornada");
                        sh.IFOpParamIntSet("CodigoTipo", 83);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("TotalesJornada", sh);
                        sw.WriteLine(" FechaAperturaJornada: " + sh.IFOpRetGet("FechaAperturaJornada"));
                        sw.WriteLine(" HoraAperturaJornada: " + sh.IFOpRetGet("HoraAperturaJornada"));
                        sw.WriteLine(" CantidadEmitidos: " + sh.IFOpRetIntGet("CantidadEmitidos"));
                        sw.WriteLine(" CantidadCancelados: " + sh.IFOpRetIntGet("CantidadCancelados"));
                        sw.WriteLine(" Total: " + sh.IFOpRetFloatGet("Total"));
                        sw.WriteLine(" TotalIva: " + sh.IFOpRetFloatGet("TotalIva"));
                        sw.WriteLine(" TotalImpIntFijo: " + sh.IFOpRetFloatGet("TotalImpIntFijo"));
                        sw.WriteLine(" TotalImpIntPorc: " + sh.IFOpRetFloatGet("TotalImpIntPorc"));
                        sw.WriteLine(" TotalOtroTributo: " + sh.IFOpRetFloatGet("TotalOtroTributo"));
                        // IFOpRetBoolGet returns a number. Any nonzero value is written as "Si"
                        // and zero as "No", so the file never shows the raw value.
                        sw.WriteLine(" NecesitaZ: " + ((sh.IFOpRetBoolGet("NecesitaZ") != 0) ? "Si" : "No"));
                        sw.WriteLine("TotalesJornadaIva");
                        // TotalesJornadaIva returns six numbered rate groups. The code reads the
                        // same five fields for each group, rate 1 through rate 6.
                        sh.IFOpBegin("TotalesJornadaIva");
                        sh.IFOpParamIntSet("CodigoTipo", 83);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("TotalesJornadaIva", sh);
                        sw.WriteLine(" TotalIva: " + sh.IFOpRetFloatGet("TotalIva"));
                        // Each group lists the rate and then its tax, sales and two internal-tax
                        // totals; groups the device does not use are still read and written.
                        sw.WriteLine(" TasaIva1: " + sh.IFOpRetFloatGet("TasaIva1"));
                        sw.WriteLine(" TotalIva1: " + sh.IFOpRetFloatGet("TotalIva1"));
                        sw.WriteLine(" TotalVentaIva1: " + sh.IFOpRetFloatGet("TotalVentaIva1"));
                        sw.WriteLine(" TotalImpIntFijoIva1: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva1"));
                        sw.WriteLine(" TotalImpIntPorcIva1: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva1"));
                        sw.WriteLine(" TasaIva2: " + sh.IFOpRetFloatGet("TasaIva2"));
                        sw.WriteLine(" TotalIva2: " + sh.IFOpRetFloatGet("TotalIva2"));
                        sw.WriteLine(" TotalVentaIva2: " + sh.IFOpRetFloatGet("TotalVentaIva2"));
                        sw.WriteLine(" TotalImpIntFijoIva2: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva2"));
                        sw.WriteLine(" TotalImpIntPorcIva2: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva2"));
                        sw.WriteLine(" TasaIva3: " + sh.IFOpRetFloatGet("TasaIva3"));
                        sw.WriteLine(" TotalIva3: " + sh.IFOpRetFloatGet("TotalIva3"));
                        sw.WriteLine(" TotalVentaIva3: " + sh.IFOpRetFloatGet("TotalVentaIva3"));
                        sw.WriteLine(" TotalImpIntFijoIva3: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva3"));
                        sw.WriteLine(" TotalImpIntPorcIva3: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva3"));
                        sw.WriteLine(" TasaIva4: " + sh.IFOpRetFloatGet("TasaIva4"));
                        sw.WriteLine(" TotalIva4: " + sh.IFOpRetFloatGet("TotalIva4"));
                        sw.WriteLine(" TotalVentaIva4: " + sh.IFOpRetFloatGet("TotalVentaIva4"));
                        sw.WriteLine(" TotalImpIntFijoIva4: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva4"));
                        sw.WriteLine(" TotalImpIntPorcIva4: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva4"));
                        sw.WriteLine(" TasaIva5: " + sh.IFOpRetFloatGet("TasaIva5"));
                        sw.WriteLine(" TotalIva5: " + sh.IFOpRetFloatGet("TotalIva5"));
                        sw.WriteLine(" TotalVentaIva5: " + sh.IFOpRetFloatGet("TotalVentaIva5"));
                        sw.WriteLine(" TotalImpIntFijoIva5: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva5"));
                        sw.WriteLine(" TotalImpIntPorcIva5: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva5"));
                        sw.WriteLine(" TasaIva6: " + sh.IFOpRetFloatGet("TasaIva6"));
                        sw.WriteLine(" TotalIva6: " + sh.IFOpRetFloatGet("TotalIva6"));
                        sw.WriteLine(" TotalVentaIva6: " + sh.IFOpRetFloatGet("TotalVentaIva6"));
                        sw.WriteLine(" TotalImpIntFijoIva6: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva6"));
                        sw.WriteLine(" TotalImpIntPorcIva6: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva6"));
                        sw.WriteLine("TotalesJornadaOtroTributo");
                        sh.IFOpBegin("TotalesJornadaOtroTributo");
                        // The other-tax totals are asked for with IndiceOtroTributo fixed at 1, so
                        // only that entry's CantidadEnJornada, total and code are written,
                        // together with the general and numbered totals.
                        sh.IFOpParamIntSet("CodigoTipo", 83);
                        sh.IFOpParamIntSet("IndiceOtroTributo", 1);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("TotalesJornadaOtroTributo", sh);
                        sw.WriteLine(" TotalOtroTributoGeneral: " + sh.IFOpRetFloatGet("TotalOtroTributoGeneral"));
                        sw.WriteLine(" TotalOtroTributo07: " + sh.IFOpRetFloatGet("TotalOtroTributo07"));
                        sw.WriteLine(" TotalOtroTributo06: " + sh.IFOpRetFloatGet("TotalOtroTributo06"));
                        sw.WriteLine(" TotalOtroTributo09: " + sh.IFOpRetFloatGet("TotalOtroTributo09"));
                        sw.WriteLine(" CantidadEnJornada: " + sh.IFOpRetIntGet("CantidadEnJornada"));
                        sw.WriteLine(" TotalOtroTributo: " + sh.IFOpRetFloatGet("TotalOtroTributo"));
                        sw.WriteLine(" CodigoOtroTributo: " + sh.IFOpRetIntGet("CodigoOtroTributo"));
                    }

                    break;

                // "totalesfa" repeats "totalestique" with CodigoTipo 81 and the heading
                // ContadoresFacturaA. Here the TotalesJornada heading has no leading space.
                case "totalesfa":

                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("ContadoresFacturaA");
                        sh.IFOpBegin("Contadores");
                        // The type code 81 is set separately on each of the four operations.
                        sh.IFOpParamIntSet("CodigoTipo", 81);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("Contadores", sh);
                        sw.WriteLine(" NumeroUltimoDocumento: " + sh.IFOpRetIntGet("NumeroUltimoDocumento"));
                        sw.WriteLine("TotalesJornada");
                        sh.IFOpBegin("TotalesJornada");
                        sh.IFOpParamIntSet("CodigoTipo", 81);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("TotalesJornada", sh);
                        sw.WriteLine(" FechaAperturaJornada: " + sh.IFOpRetGet("FechaAperturaJornada"));
                        sw.WriteLine(" HoraAperturaJornada: " + sh.IFOpRetGet("HoraAperturaJornada"));
                        sw.WriteLine(" CantidadEmitidos: " + sh.IFOpRetIntGet("CantidadEmitidos"));
                        sw.WriteLine(" CantidadCancelados: " + sh.IFOpRetIntGet("CantidadCancelados"));
                        sw.WriteLine(" Total: " + sh.IFOpRetFloatGet("Total"));
                        sw.WriteLine(" TotalIva: " + sh.IFOpRetFloatGet("TotalIva"));
                        sw.WriteLine(" TotalImpIntFijo: " + sh.IFOpRetFloatGet("TotalImpIntFijo"));
                        sw.WriteLine(" TotalImpIntPorc: " + sh.IFOpRetFloatGet("TotalImpIntPorc"));
                        sw.WriteLine(" TotalOtroTributo: " + sh.IFOpRetFloatGet("TotalOtroTributo"));
                        // The flag is turned into "Si" or "No" the same way as in "totalestique".
                        sw.WriteLine(" NecesitaZ: " + ((sh.IFOpRetBoolGet("NecesitaZ") != 0) ? "Si" : "No"));
                        sw.WriteLine("TotalesJornadaIva");
                        sh.IFOpBegin("TotalesJornadaIva");
                        sh.IFOpParamIntSet("CodigoTipo", 81);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("TotalesJornadaIva", sh);
                        sw.WriteLine(" TotalIva: " + sh.IFOpRetFloatGet("TotalIva"));
                        sw.WriteLine(" TasaIva1: " + sh.IFOpRetFloatGet("TasaIva1"));
                        sw.WriteLine(" TotalIva1: " + sh.IFOpRetFloatGet("TotalIva1"));
                        sw.WriteLine(" TotalVentaIva1: " + sh.IFOpRetFloatGet("TotalVentaIva1"));
                        sw.WriteLine(" TotalImpIntFijoIva1: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva1"));
                        sw.WriteLine(" TotalImpIntPorcIva1: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva1"));
                        sw.WriteLine(" TasaIva2: " + sh.IFOpRetFloatGet("TasaIva2"));
                        sw.WriteLine(" TotalIva2: " + sh.IFOpRetFloatGet("TotalIva2"));
                        sw.WriteLine(" TotalVentaIva2: " + sh.IFOpRetFloatGet("TotalVentaIva2"));
                        sw.WriteLine(" TotalImpIntFijoIva2: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva2"));
                        sw.WriteLine(" TotalImpIntPorcIva2: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva2"));
                        sw.WriteLine(" TasaIva3: " + sh.IFOpRetFloatGet("TasaIva3"));
                        sw.WriteLine(" TotalIva3: " + sh.IFOpRetFloatGet("TotalIva3"));
                        sw.WriteLine(" TotalVentaIva3: " + sh.IFOpRetFloatGet("TotalVentaIva3"));
                        sw.WriteLine(" TotalImpIntFijoIva3: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva3"));
                        sw.WriteLine(" TotalImpIntPorcIva3: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva3"));
                        sw.WriteLine(" TasaIva4: " + sh.IFOpRetFloatGet("TasaIva4"));
                        sw.WriteLine(" TotalIva4: " + sh.IFOpRetFloatGet("TotalIva4"));
                        sw.WriteLine(" TotalVentaIva4: " + sh.IFOpRetFloatGet("TotalVentaIva4"));
                        sw.WriteLine(" TotalImpIntFijoIva4: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva4"));
                        sw.WriteLine(" TotalImpIntPorcIva4: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva4"));
                        sw.WriteLine(" TasaIva5: " + sh.IFOpRetFloatGet("TasaIva5"));
                        sw.WriteLine(" TotalIva5: " + sh.IFOpRetFloatGet("TotalIva5"));
                        sw.WriteLine(" TotalVentaIva5: " + sh.IFOpRetFloatGet("TotalVentaIva5"));
                        sw.WriteLine(" TotalImpIntFijoIva5: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva5"));
                        sw.WriteLine(" TotalImpIntPorcIva5: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva5"));
                        sw.WriteLine(" TasaIva6: " + sh.IFOpRetFloatGet("TasaIva6"));
                        sw.WriteLine(" TotalIva6: " + sh.IFOpRetFloatGet("TotalIva6"));
                        sw.WriteLine(" TotalVentaIva6: " + sh.IFOpRetFloatGet("TotalVentaIva6"));
                        sw.WriteLine(" TotalImpIntFijoIva6: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva6"));
                        sw.WriteLine(" TotalImpIntPorcIva6: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva6"));
                        sw.WriteLine("TotalesJornadaOtroTributo");
                        sh.IFOpBegin("TotalesJornadaOtroTributo");
                        sh.IFOpParamIntSet("CodigoTipo", 81);
                        // IndiceOtroTributo is again fixed at 1.
                        sh.IFOpParamIntSet("IndiceOtroTributo", 1);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("TotalesJornadaOtroTributo", sh);
                        sw.WriteLine(" TotalOtroTributoGeneral: " + sh.IFOpRetFloatGet("TotalOtroTributoGeneral"));
                        sw.WriteLine(" TotalOtroTributo07: " + sh.IFOpRetFloatGet("TotalOtroTributo07"));
                        sw.WriteLine(" TotalOtroTributo06: " + sh.IFOpRetFloatGet("TotalOtroTributo06"));
                        sw.WriteLine(" TotalOtroTributo09: " + sh.IFOpRetFloatGet("TotalOtroTributo09"));
                        sw.WriteLine(" CantidadEnJornada: " + sh.IFOpRetIntGet("CantidadEnJornada"));
                        sw.WriteLine(" TotalOtroTributo: " + sh.IFOpRetFloatGet("TotalOtroTributo"));
                        sw.WriteLine(" CodigoOtroTributo: " + sh.IFOpRetIntGet("CodigoOtroTributo"));
                    }

                    break;

                // "totalesfb" repeats the same four operations with CodigoTipo 82. Two labels
                // differ from the other totals cases: "Numero Ultimo Documento" and "Cantidad
                // Cancelados" contain spaces.
                case "totalesfb":

                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("ContadoresFacturaB");
                        sh.IFOpBegin("Contadores");
                        sh.IFOpParamIntSet("CodigoTipo", 82);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("Contadores", sh);
                        // A reader keyed on "NumeroUltimoDocumento" will not find this line,
                        // because the label here has spaces.
                        sw.WriteLine(" Numero Ultimo Documento: " + sh.IFOpRetIntGet("NumeroUltimoDocumento"));
                        sw.WriteLine("TotalesJornada");
                        sh.IFOpBegin("TotalesJornada");
                        sh.IFOpParamIntSet("CodigoTipo", 82);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("TotalesJornada", sh);
                        sw.WriteLine(" FechaAperturaJornada: " + sh.IFOpRetGet("FechaAperturaJornada"));
                        sw.WriteLine(" HoraAperturaJornada: " + sh.IFOpRetGet("HoraAperturaJornada"));
                        sw.WriteLine(" CantidadEmitidos: " + sh.IFOpRetIntGet("CantidadEmitidos"));
                        sw.WriteLine(" Cantidad Cancelados: " + sh.IFOpRetIntGet("CantidadCancelados"));
                        sw.WriteLine(" Total: " + sh.IFOpRetFloatGet("Total"));
                        sw.WriteLine(" TotalIva: " + sh.IFOpRetFloatGet("TotalIva"));
                        sw.WriteLine(" TotalImpIntFijo: " + sh.IFOpRetFloatGet("TotalImpIntFijo"));
                        sw.WriteLine(" TotalImpIntPorc: " + sh.IFOpRetFloatGet("TotalImpIntPorc"));
                        sw.WriteLine(" TotalOtroTributo: " + sh.IFOpRetFloatGet("TotalOtroTributo"));
                        sw.WriteLine(" NecesitaZ: " + ((sh.IFOpRetBoolGet("NecesitaZ") != 0) ? "Si" : "No"));
                        sw.WriteLine("TotalesJornadaIva");
                        sh.IFOpBegin("TotalesJornadaIva");
                        sh.IFOpParamIntSet("CodigoTipo", 82);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("TotalesJornadaIva", sh);
                        sw.WriteLine(" TotalIva: " + sh.IFOpRetFloatGet("TotalIva"));
                        sw.WriteLine(" TasaIva1: " + sh.IFOpRetFloatGet("TasaIva1"));
                        sw.WriteLine(" TotalIva1: " + sh.IFOpRetFloatGet("TotalIva1"));
                        sw.WriteLine(" TotalVentaIva1: " + sh.IFOpRetFloatGet("TotalVentaIva1"));
                        sw.WriteLine(" TotalImpIntFijoIva1: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva1"));
                        sw.WriteLine(" TotalImpIntPorcIva1: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva1"));
                        sw.WriteLine(" TasaIva2: " + sh.IFOpRetFloatGet("TasaIva2"));
                        sw.WriteLine(" TotalIva2: " + sh.IFOpRetFloatGet("TotalIva2"));
                        sw.WriteLine(" TotalVentaIva2: " + sh.IFOpRetFloatGet("TotalVentaIva2"));
                        sw.WriteLine(" TotalImpIntFijoIva2: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva2"));
                        sw.WriteLine(" TotalImpIntPorcIva2: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva2"));
                        sw.WriteLine(" TasaIva3: " + sh.IFOpRetFloatGet("TasaIva3"));
                        sw.WriteLine(" TotalIva3: " + sh.IFOpRetFloatGet("TotalIva3"));
                        sw.WriteLine(" TotalVentaIva3: " + sh.IFOpRetFloatGet("TotalVentaIva3"));
                        sw.WriteLine(" TotalImpIntFijoIva3: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva3"));
                        sw.WriteLine(" TotalImpIntPorcIva3: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva3"));
                        sw.WriteLine(" TasaIva4: " + sh.IFOpRetFloatGet("TasaIva4"));
                        sw.WriteLine(" TotalIva4: " + sh.IFOpRetFloatGet("TotalIva4"));
                        sw.WriteLine(" TotalVentaIva4: " + sh.IFOpRetFloatGet("TotalVentaIva4"));
                        sw.WriteLine(" TotalImpIntFijoIva4: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva4"));
                        sw.WriteLine(" TotalImpIntPorcIva4: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva4"));
                        sw.WriteLine(" TasaIva5: " + sh.IFOpRetFloatGet("TasaIva5"));
                        sw.WriteLine(" TotalIva5: " + sh.IFOpRetFloatGet("TotalIva5"));
                        sw.WriteLine(" TotalVentaIva5: " + sh.IFOpRetFloatGet("TotalVentaIva5"));
                        sw.WriteLine(" TotalImpIntFijoIva5: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva5"));
                        sw.WriteLine(" TotalImpIntPorcIva5: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva5"));
                        sw.WriteLine(" TasaIva6: " + sh.IFOpRetFloatGet("TasaIva6"));
                        sw.WriteLine(" TotalIva6: " + sh.IFOpRetFloatGet("TotalIva6"));
                        sw.WriteLine(" TotalVentaIva6: " + sh.IFOpRetFloatGet("TotalVentaIva6"));
                        sw.WriteLine(" TotalImpIntFijoIva6: " + sh.IFOpRetFloatGet("TotalImpIntFijoIva6"));
                        sw.WriteLine(" TotalImpIntPorcIva6: " + sh.IFOpRetFloatGet("TotalImpIntPorcIva6"));
                        sw.WriteLine("TotalesJornadaOtroTributo");
                        sh.IFOpBegin("TotalesJornadaOtroTributo");
                        sh.IFOpParamIntSet("CodigoTipo", 82);
                        // Only the entry at index 1 is queried for other taxes.
                        sh.IFOpParamIntSet("IndiceOtroTributo", 1);
                        if (sh.IFOpSend(1) == 0)
                            cmd_error("TotalesJornadaOtroTributo", sh);
                        sw.WriteLine(" TotalOtroTributoGeneral: " + sh.IFOpRetFloatGet("TotalOtroTributoGeneral"));
                        sw.WriteLine(" TotalOtroTributo07: " + sh.IFOpRetFloatGet("TotalOtroTributo07"));
                        sw.WriteLine(" TotalOtroTributo06: " + sh.IFOpRetFloatGet("TotalOtroTributo06"));
                        sw.WriteLine(" TotalOtroTributo09: " + sh.IFOpRetFloatGet("TotalOtroTributo09"));
                        sw.WriteLine(" CantidadEnJornada: " + sh.IFOpRetIntGet("CantidadEnJornada"));
                        sw.WriteLine(" TotalOtroTributo: " + sh.IFOpRetFloatGet("TotalOtroTributo"));
                        sw.WriteLine(" CodigoOtroTributo: " + sh.IFOpRetIntGet("CodigoOtroTributo"));
                    }

                    break;

                // "config" handles four tags: [opset] and [opget] for options, and [colaset] and
                // [colaget] for header or trailer lines. Other tags are ignored without error. One
                // writer is opened before the loop, so every [opget] and [colaget] answer lands in
                // OUTEllix40f.txt in file order.
                case "config":
                    {
                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        StreamReader inputfile8 = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline8 = inputfile8.ReadLine();
                        // The writer is created before reading starts, so the output file is
                        // truncated even when the input holds no read tags.
                        StreamWriter sw1 = System.IO.File.CreateText(Path + "OUTEllix40f.txt");
                        while (inputline8 != null && inputline8 != "")
                        {
                            string st = inputline8;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            if (cmd == "[opset]")
                            {
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // For example, "[opset];5;1;" gives stnumero "5" and stvalor "1".
                                // Both are sent as text to EstablecerOpcion.
                                string stnumero = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                string stvalor = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);

                                sh.IFOpBegin("EstablecerOpcion");
                                sh.IFOpParamSet("Numero", stnumero);
                                sh.IFOpParamSet("Valor", stvalor);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("EstablecerOpcion", sh);
                            }
                            // The checks are separate ifs rather than else-ifs; a line matches at
                            // most one tag anyway, since cmd holds a single value.
                            if (cmd == "[opget]")
                            {
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                string stnumero = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);

                                sh.IFOpBegin("Opcion");
                                sh.IFOpParamSet("Numero", stnumero);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("Opcion", sh);
                                // "Valor" and the number are joined with no separator and without
                                // the option number. For example, a reply of 1 writes "Valor1", so
                                // several [opget] lines can only be matched to their options by
                                // order.
                                sw1.WriteLine("Valor" + sh.IFOpRetIntGet("Valor"));
                            }
                            if (cmd == "[colaset]")
                            {
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // Convert.ToInt32 throws FormatException for a non-numeric line
                                // number, ending the run with an unhandled exception.
                                int nu = Convert.ToInt32(st.Substring(0, st.IndexOf(";")));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                string textotiket = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);

                                sh.IFOpBegin("EstablecerEncabezadoCola");
                                sh.IFOpParamIntSet("Numero", nu);
                                // The line number is sent as an int and the text as a string in
                                // EstablecerEncabezadoCola.
                                sh.IFOpParamSet("Texto", textotiket);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("EstablecerEncabezadoCola", sh);
                            }
                            if (cmd == "[colaget]")
                            {
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                int nu = Convert.ToInt32(st.Substring(0, st.IndexOf(";")));
                                st = st.Remove(0, st.IndexOf(";") + 1);

                                sh.IFOpBegin("EncabezadoCola");
                                sh.IFOpParamIntSet("Numero", nu);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("EncabezadoCola", sh);
                                // Each answer is written as "number = text". For example,
                                // "[colaget];2;" with reply "Gracias" writes "2 = Gracias".
                                sw1.WriteLine(nu.ToString() + " = " + sh.IFOpRetGet("Texto"));
                            }
                            inputline8 = inputfile8.ReadLine();
                        }
                        // All collected lines are flushed when the writer closes after the loop.
                        sw1.Close();
                    }

                    break;
                // "informexnoimpreso" sends one operation and writes sixteen reply fields. Counts
                // and document numbers are read as text and amounts as floats.
                case "informexnoimpreso":
                    sh.IFOpBegin("InformeXNoImpreso");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("InformeXNoImpreso", sh);

                    // The old output is deleted before the new report is written.
                    if (File.Exists(Path + "OUTEllix40f.txt"))
                        File.Delete(Path + "OUTEllix40f.txt");

                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("InformeXNoImpreso");
                        sw.WriteLine("Numero: " + sh.IFOpRetGet("Numero"));
                        sw.WriteLine("CantidadDocFiscalCancel: " + sh.IFOpRetGet("CantidadDocFiscalCancel"));
                        sw.WriteLine("CantidadDocNoFiscal: " + sh.IFOpRetGet("CantidadDocNoFiscal"));
                        sw.WriteLine("CantidadDocGenerico: " + sh.IFOpRetGet("CantidadDocGenerico"));
                        sw.WriteLine("CantidadTique: " + sh.IFOpRetGet("CantidadTique"));
                        sw.WriteLine("CantidadFacturaA: " + sh.IFOpRetGet("CantidadFacturaA"));
                        sw.WriteLine("NumeroUltimoTique: " + sh.IFOpRetGet("NumeroUltimoTique"));
                        sw.WriteLine("MontoVenta: " + sh.IFOpRetFloatGet("MontoVenta"));
                        sw.WriteLine("MontoIVAVenta: " + sh.IFOpRetFloatGet("MontoIVAVenta"));
                        sw.WriteLine("MontoOtrosTributosVenta: " + sh.IFOpRetFloatGet("MontoOtrosTributosVenta"));
                        sw.WriteLine("NumeroFacturaA: " + sh.IFOpRetGet("NumeroFacturaA"));
                        sw.WriteLine("NumeroCreditoA: " + sh.IFOpRetGet("NumeroCreditoA"));
                        sw.WriteLine("NumeroCreditoB: " + sh.IFOpRetGet("NumeroCreditoB"));
                        sw.WriteLine("MontoCredito: " + sh.IFOpRetFloatGet("MontoCredito"));
                        sw.WriteLine("MontoIVACredito: " + sh.IFOpRetFloatGet("MontoIVACredito"));
                        sw.WriteLine("MontoOtrosTributosCredito: " + sh.IFOpRetFloatGet("MontoOtrosTributosCredito"));
                        sw.Close();
                    }

                    break;

                // "informexresumido" writes the same sixteen fields as "informexnoimpreso", read
                // from the InformeXResumido reply; only the operation and the heading differ.
                case "informexresumido":
                    sh.IFOpBegin("InformeXResumido");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("InformeXResumido", sh);

                    if (File.Exists(Path + "OUTEllix40f.txt"))
                        File.Delete(Path + "OUTEllix40f.txt");

                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("InformeXResumido");
                        sw.WriteLine("Numero: " + sh.IFOpRetGet("Numero"));
                        sw.WriteLine("CantidadDocFiscalCancel: " + sh.IFOpRetGet("CantidadDocFiscalCancel"));
                        sw.WriteLine("CantidadDocNoFiscal: " + sh.IFOpRetGet("CantidadDocNoFiscal"));
                        sw.WriteLine("CantidadDocGenerico: " + sh.IFOpRetGet("CantidadDocGenerico"));
                        sw.WriteLine("CantidadTique: " + sh.IFOpRetGet("CantidadTique"));
                        sw.WriteLine("CantidadFacturaA: " + sh.IFOpRetGet("CantidadFacturaA"));
                        sw.WriteLine("NumeroUltimoTique: " + sh.IFOpRetGet("NumeroUltimoTique"));
                        sw.WriteLine("MontoVenta: " + sh.IFOpRetFloatGet("MontoVenta"));
                        sw.WriteLine("MontoIVAVenta: " + sh.IFOpRetFloatGet("MontoIVAVenta"));
                        sw.WriteLine("MontoOtrosTributosVenta: " + sh.IFOpRetFloatGet("MontoOtrosTributosVenta"));
                        sw.WriteLine("NumeroFacturaA: " + sh.IFOpRetGet("NumeroFacturaA"));
                        sw.WriteLine("NumeroCreditoA: " + sh.IFOpRetGet("NumeroCreditoA"));
                        sw.WriteLine("NumeroCreditoB: " + sh.IFOpRetGet("NumeroCreditoB"));
                        sw.WriteLine("MontoCredito: " + sh.IFOpRetFloatGet("MontoCredito"));
                        sw.WriteLine("MontoIVACredito: " + sh.IFOpRetFloatGet("MontoIVACredito"));
                        sw.WriteLine("MontoOtrosTributosCredito: " + sh.IFOpRetFloatGet("MontoOtrosTributosCredito"));
                        sw.Close();
                    }

                    break;

                // "informexdetallado" writes the same sixteen fields again, read from the
                // InformeXDetallado reply.
                case "informexdetallado":
                    sh.IFOpBegin("InformeXDetallado");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("InformeXDetallado", sh);

                    if (File.Exists(Path + "OUTEllix40f.txt"))
                        File.Delete(Path + "OUTEllix40f.txt");

                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("InformeXDetallado");
                        sw.WriteLine("Numero: " + sh.IFOpRetGet("Numero"));
                        sw.WriteLine("CantidadDocFiscalCancel: " + sh.IFOpRetGet("CantidadDocFiscalCancel"));
                        sw.WriteLine("CantidadDocNoFiscal: " + sh.IFOpRetGet("CantidadDocNoFiscal"));
                        sw.WriteLine("CantidadDocGenerico: " + sh.IFOpRetGet("CantidadDocGenerico"));
                        sw.WriteLine("CantidadTique: " + sh.IFOpRetGet("CantidadTique"));
                        sw.WriteLine("CantidadFacturaA: " + sh.IFOpRetGet("CantidadFacturaA"));
                        sw.WriteLine("NumeroUltimoTique: " + sh.IFOpRetGet("NumeroUltimoTique"));
                        sw.WriteLine("MontoVenta: " + sh.IFOpRetFloatGet("MontoVenta"));
                        sw.WriteLine("MontoIVAVenta: " + sh.IFOpRetFloatGet("MontoIVAVenta"));
                        sw.WriteLine("MontoOtrosTributosVenta: " + sh.IFOpRetFloatGet("MontoOtrosTributosVenta"));
                        sw.WriteLine("NumeroFacturaA: " + sh.IFOpRetGet("NumeroFacturaA"));
                        sw.WriteLine("NumeroCreditoA: " + sh.IFOpRetGet("NumeroCreditoA"));
                        sw.WriteLine("NumeroCreditoB: " + sh.IFOpRetGet("NumeroCreditoB"));
                        sw.WriteLine("MontoCredito: " + sh.IFOpRetFloatGet("MontoCredito"));
                        sw.WriteLine("MontoIVACredito: " + sh.IFOpRetFloatGet("MontoIVACredito"));
                        sw.WriteLine("MontoOtrosTributosCredito: " + sh.IFOpRetFloatGet("MontoOtrosTributosCredito"));
                        sw.Close();
                    }

                    break;

                // "z" works entirely through a second control. sh's port is closed first and is
                // not reopened in this case. The first command's reply supplies the number that
                // the following download sequence asks for.
                case "z":
                    sh.SerialPortClose();
                    ok = true;
                    EpsonFPHostControl ef = new EpsonFPHostControl();
                    ef.BaudRate = TxBaudRate.TXB_9600BPS;
                    // As in "reimprimir", port 1 to 16 maps to COM1 to COM16, and other numbers
                    // leave CommPort unset.
                    switch (port)
                    {
                        case 1:
                            ef.CommPort = TxCommPort.TXCP_COMM1;
                            break;
                        case 2:
                            ef.CommPort = TxCommPort.TXCP_COMM2;
                            break;
                        case 3:
                            ef.CommPort = TxCommPort.TXCP_COMM3;
                            break;
                        case 4:
                            ef.CommPort = TxCommPort.TXCP_COMM4;
                            break;
                        case 5:
                            ef.CommPort = TxCommPort.TXCP_COMM5;
                            break;
                        case 6:
                            ef.CommPort = TxCommPort.TXCP_COMM6;
                            break;
                        case 7:
                            ef.CommPort = TxCommPort.TXCP_COMM7;
                            break;
                        case 8:
                            ef.CommPort = TxCommPort.TXCP_COMM8;
                            break;
                        case 9:
                            ef.CommPort = TxCommPort.TXCP_COMM9;
                            break;
                        case 10:
                            ef.CommPort = TxCommPort.TXCP_COMM10;
                            break;
                        case 11:
                            ef.CommPort = TxCommPort.TXCP_COMM11;
                            break;
                        case 12:
                            ef.CommPort = TxCommPort.TXCP_COMM12;
                            break;
                        case 13:
                            ef.CommPort = TxCommPort.TXCP_COMM13;
                            break;
                        case 14:
                            ef.CommPort = TxCommPort.TXCP_COMM14;
                            break;
                        case 15:
                            ef.CommPort = TxCommPort.TXCP_COMM15;
                            break;
                        case 16:
                            ef.CommPort = TxCommPort.TXCP_COMM16;
                            break;
                    }
                    // The verbose protocol type is set before OpenPort, as in "reimprimir".
                    ef.ProtocolType = TxProtocolType.TXPT_VERBOSE;
                    ok = ef.OpenPort();
                    // The cerrarJornada byte pair is the only data field of the first command and
                    // is converted with Encoding.Default like the other pairs.
                    byte[] cerrarJornada = { 8, 1 };
                    campo = System.Text.Encoding.Default.GetString(cerrarJornada);
                    ok = ef.AddDataField(campo);
                    // The download runs only if the add and the send both return true. Otherwise
                    // nothing is written, the second control's port is left as it is, and Main
                    // returns 0.
                    if (ok == true)
                    {
                        ok = ef.SendCommand();
                        if (ok == true)
                        {
                            FPDelay(ef, 200);
                            // pa takes extra field 1 of the first reply and later becomes the last
                            // data field of the download request, in the place where "reimprimir"
                            // puts numero.
                            pa = ef.GetExtraField(1);
                            byte[] comenzarDescarga = { 8, 240 };
                            campo = System.Text.Encoding.Default.GetString(comenzarDescarga);
                            ok = ef.AddDataField(campo);
                            // The request is built as in "reimprimir": the command text, two zero
                            // bytes, "080" and then pa, each added only if the previous add
                            // succeeded.
                            byte[] extension = new byte[2];
                            campo = System.Text.Encoding.Default.GetString(extension);
                            if (ok == true)
                                ok = ef.AddDataField(campo);
                            if (ok == true)
                                ok = ef.AddDataField("080");
                            if (ok == true)
                                ok = ef.AddDataField(pa);
                            if (ok == true)
                                ok = ef.SendCommand();
                            FPDelay(ef, 200);
                            // Test.xml in the current directory is overwritten with the blocks of
                            // this download.
                            StreamWriter sw = new StreamWriter(path + "\\Test.xml");
                            string continuar = "S";
                            // The loop runs at least once and continues while extra field 2 is
                            // exactly "S". Each block from extra field 1 is appended with no
                            // separator.
                            while (continuar == "S")
                            {
                                byte[] descargarBloque = { 8, 244 };
                                campo = System.Text.Encoding.Default.GetString(descargarBloque);
                                ok = ef.AddDataField(campo);
                                byte[] extensionBloque = new byte[2];
                                campo = System.Text.Encoding.Default.GetString(extensionBloque);
                                if (ok == true)
                                    ok = ef.SendCommand();
                                FPDelay(ef, 200);
                                campo = ef.GetExtraField(1);
                                continuar = ef.GetExtraField(2);
                                sw.Write(campo);
                            }
                            sw.Close();
                            // The finishing command is sent after Test.xml has been closed.
                            byte[] finalizarDescarga = { 8, 245 };
                            campo = System.Text.Encoding.Default.GetString(finalizarDescarga);
                            ok = ef.AddDataField(campo);
                            byte[] extensionFin = new byte[2];
                            campo = System.Text.Encoding.Default.GetString(extensionFin);
                            if (ok == true)
                                ok = ef.SendCommand();
                            FPDelay(ef, 200);
                            // The result file goes to the current directory, not to Path.
                            string path1 = path + "\\OUTEllix40f.txt";
                            if (File.Exists(path1))
                                File.Delete(path1);

                            StreamWriter sw1 = new StreamWriter(path1);
                            // Armarxml is given the bare name "Test.xml", which resolves against
                            // the current directory where the blocks were just written.
                            sw1.WriteLine(Armarxml("Test.xml"));
                            sw1.Close();
                            ef.ClosePort();
                        }
                    }
                    break;

                // "auditoria" reads "[audi];zInicial;zFinal;" lines and sends
                // ImprimirAuditoriaResumidaPorZ with both values as text. The output file is
                // recreated for every input line but nothing is written to it, so it ends up
                // existing and empty.
                case "auditoria":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile9 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline9 = inputfile9.ReadLine();
                    while (inputline9 != null && inputline9 != "")
                    {
                        // CreateText is called inside the loop, so each pass truncates
                        // OUTEllix40f.txt again.
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                        {
                            string st = inputline9;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            if (cmd == "[audi]")
                            {
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // For example, "[audi];10;15;" gives zInicial "10" and zFinal
                                // "15", sent unchanged.
                                string zInicial = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                string zFinal = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                sh.IFOpBegin("ImprimirAuditoriaResumidaPorZ");
                                sh.IFOpParamSet("ZInicial", zInicial);
                                sh.IFOpParamSet("ZFinal", zFinal);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("ImprimirAuditoriaResumidaPorZ", sh);
                            }
                            // The next line is read inside the using block but outside the if, so
                            // lines with other tags are skipped.
                            inputline9 = inputfile9.ReadLine();
                        }
                    }
                    break;
                // The drawer, cutter and feed cases send one operation each and need no input
                // file. Only their exit code and cmd_error show the outcome.
                case "abrircajon":
                    sh.IFOpBegin("AbrirCajon");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("AbrirCajon", sh);
                    break;
                // AbrirCajon2 is a separate operation name from AbrirCajon, sent with no
                // parameters.
                case "abrircajon2":
                    sh.IFOpBegin("AbrirCajon2");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("AbrirCajon2", sh);
                    break;
                case "cortarpapel":
                    sh.IFOpBegin("CortarPapel");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("CortarPapel", sh);
                    break;
                case "avanzarpapel":
                    sh.IFOpBegin("AvanzarPapel");
                    // Lineas is fixed at "1" and set as text, so one call asks for a single line.
                    sh.IFOpParamSet("Lineas", "1");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("AvanzarPapel", sh);
                    break;

                // "decargareventlog" starts the download and then asks for blocks until the
                // Continuar flag reads 0. The writer is opened with the bare name
                // "OUTEllix40f.txt", so the file goes to the current directory, not to Path.
                case "decargareventlog":
                    sh.IFOpBegin("ComenzarDescargaEventLog");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("ComenzarDescargaEventLog", sh);
                    using (StreamWriter sw = new StreamWriter("OUTEllix40f.txt"))
                    {
                        // cont starts at 1 so the loop runs at least once. Only the Continuar
                        // value read after each block can end it.
                        int cont = 1;
                        while (cont != 0)
                        {
                            sh.IFOpBegin("DescargarBloque");
                            if (sh.IFOpSend(1) == 0)
                                cmd_error("DescargarBloque", sh);
                            string datos = sh.IFOpRetGet("Datos");
                            // Write appends each block with no separator, so the file is the exact
                            // concatenation of the Datos fields.
                            sw.Write(datos);
                            cont = sh.IFOpRetBoolGet("Continuar");
                        }
                    }

                    break;
                // "rptpend" repeats rounds until the device reports no pending generation. Each
                // round asks DescargasPendientes and, if PrimerGeneracionNoDescargada is nonzero,
                // downloads report types 1 to 3 for that generation. The break sits inside the
                // using block, so it leaves the while(true) loop and still disposes sw.
                case "rptpend":
                    while (true)
                    {
                        // Each round recreates the log, so the final OUTEllix40f.txt holds only
                        // the last round. For example, if round one reports generation 7 and round
                        // two reports 0, the file shows the count and
                        // "PrimerGeneracionNoDescargada: 0".
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                        {
                            sw.WriteLine("DescargasPendientes");
                            sh.IFOpBegin("DescargasPendientes");
                            if (sh.IFOpSend(1) == 0)
                                cmd_error("DescargasPendientes", sh);
                            // The count is only logged; the loop is controlled by nro alone.
                            int cant = sh.IFOpRetIntGet("CantidadGeneracionesNoDescargadas");
                            sw.WriteLine(" CantidadGeneracionesNoDescargadas: " + cant);
                            int nro = sh.IFOpRetIntGet("PrimerGeneracionNoDescargada");
                            sw.WriteLine(" PrimerGeneracionNoDescargada: " + nro);
                            if (nro == 0)
                                break;

                            // TipoReporte runs from 1 to 3 and each value starts its own download
                            // for generation nro.
                            for (int cont = 1; cont <= 3; cont++)
                            {
                                sw.WriteLine("ComenzarDescargaReporte");
                                sh.IFOpBegin("ComenzarDescargaReporte");
                                sh.IFOpParamIntSet("TipoReporte", cont);
                                sh.IFOpParamIntSet("NumeroGeneracion", nro);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("ComenzarDescargaReporte", sh);
                                // NombreArchivo from the reply is used as-is as the output path. A
                                // bare name lands in the current directory, and a StreamWriter
                                // replaces any file of that name.
                                string nombre = sh.IFOpRetGet("NombreArchivo");
                                sw.WriteLine(" NombreArchivo: " + nombre);
                                using (StreamWriter swReporte = new StreamWriter(nombre))
                                {
                                    int cont2 = 1;
                                    while (cont2 != 0)
                                    {
                                        // One "DescargarBloque" log line is written per block, so
                                        // the log also counts the blocks of each report.
                                        sw.WriteLine("DescargarBloque");
                                        sh.IFOpBegin("DescargarBloque");
                                        if (sh.IFOpSend(1) == 0)
                                            cmd_error("DescargarBloque", sh);
                                        string datos = sh.IFOpRetGet("Datos");
                                        swReporte.Write(datos);
                                        // A zero Continuar value ends this report; the for loop
                                        // then starts the next report type.
                                        cont2 = sh.IFOpRetBoolGet("Continuar");
                                    }
                                }
                            }
                        }
                    }
                    break;

                // "rptzdown" reads "[descz];zInicial;zFinal;" lines, sends GenerarReportesPorZ,
                // logs the returned NumeroGeneracion, then downloads report types 1 to 3. Unlike
                // "rptpend", the download start here sets only TipoReporte and no generation
                // number.
                case "rptzdown":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile10 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline10 = inputfile10.ReadLine();
                    while (inputline10 != null && inputline10 != "")
                    {
                        // The log is recreated for every input line, so with several [descz] lines
                        // only the last line's log remains.
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                        {
                            string st = inputline10;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            if (cmd == "[descz]")
                            {
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                string zInicial = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                string zFinal = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                sh.IFOpBegin("GenerarReportesPorZ");
                                sh.IFOpParamSet("ZInicial", zInicial);
                                sh.IFOpParamSet("ZFinal", zFinal);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("GenerarReportesPorZ", sh);
                                // NumeroGeneracion is read as text and written to the log, but it
                                // is not passed to the downloads below.
                                sw.WriteLine(" NumeroGeneracion: " + sh.IFOpRetGet("NumeroGeneracion"));
                                for (int cont = 1; cont <= 3; cont++)
                                {
                                    sw.WriteLine("ComenzarDescargaReporte");
                                    sh.IFOpBegin("ComenzarDescargaReporte");
                                    sh.IFOpParamIntSet("TipoReporte", cont);
                                    if (sh.IFOpSend(1) == 0)
                                        cmd_error("ComenzarDescargaReporte", sh);
                                    string nombre = sh.IFOpRetGet("NombreArchivo");
                                    sw.WriteLine(" NombreArchivo: " + nombre);
                                    // Each report type is written to the file named by
                                    // NombreArchivo, resolved against the current directory.
                                    using (StreamWriter swReporte = new StreamWriter(nombre))
                                    {
                                        int cont2 = 1;
                                        while (cont2 != 0)
                                        {
                                            sw.WriteLine("DescargandoBloque");
                                            sh.IFOpBegin("DescargarBloque");
                                            if (sh.IFOpSend(1) == 0)
                                                cmd_error("DescargarBloque", sh);
                                            string datos = sh.IFOpRetGet("Datos");
                                            swReporte.Write(datos);
                                            cont2 = sh.IFOpRetBoolGet("Continuar");
                                        }
                                    }
                                    // "FIN!" is written after each report type, so a fully handled
                                    // line leaves three "FIN!" lines in the log.
                                    sw.WriteLine("FIN!");
                                }
                            }
                            // Lines with other tags pass through without any operation but still
                            // recreate the empty log.
                            inputline10 = inputfile10.ReadLine();
                        }
                    }

                    break;

                // "rptfecdown" matches "rptzdown" but reads "[descfec];fechaInicial;fechaFinal;"
                // and sends GenerarReportesPorFecha with both dates as text.
                case "rptfecdown":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile11 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline11 = inputfile11.ReadLine();
                    while (inputline11 != null && inputline11 != "")
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                        {
                            string st = inputline11;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            if (cmd == "[descfec]")
                            {
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // The dates are passed exactly as written in the file; no date
                                // parsing or checking happens here.
                                string fechaInicial = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                string fechaFinal = st.Substring(0, st.IndexOf(";"));
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                sh.IFOpBegin("GenerarReportesPorFecha");
                                sh.IFOpParamSet("FechaInicial", fechaInicial);
                                sh.IFOpParamSet("FechaFinal", fechaFinal);
                                if (sh.IFOpSend(1) == 0)
                                    cmd_error("GenerarReportesPorFecha", sh);
                                sw.WriteLine(" NumeroGeneracion: " + sh.IFOpRetGet("NumeroGeneracion"));
                                for (int cont = 1; cont <= 3; cont++)
                                {
                                    sw.WriteLine("ComenzarDescargaReporte");
                                    sh.IFOpBegin("ComenzarDescargaReporte");
                                    sh.IFOpParamIntSet("TipoReporte", cont);
                                    if (sh.IFOpSend(1) == 0)
                                        cmd_error("ComenzarDescargaReporte", sh);
                                    string nombre = sh.IFOpRetGet("NombreArchivo");
                                    sw.WriteLine(" NombreArchivo: " + nombre);
                                    // Report files are named by the device reply and written to
                                    // the current directory, as in "rptzdown".
                                    using (StreamWriter swReporte = new StreamWriter(nombre))
                                    {
                                        int cont2 = 1;
                                        while (cont2 != 0)
                                        {
                                            sw.WriteLine("DescargandoBloque");
                                            sh.IFOpBegin("DescargarBloque");
                                            if (sh.IFOpSend(1) == 0)
                                                cmd_error("DescargarBloque", sh);
                                            string datos = sh.IFOpRetGet("Datos");
                                            swReporte.Write(datos);
                                            cont2 = sh.IFOpRetBoolGet("Continuar");
                                        }
                                    }
                                    sw.WriteLine("FIN!");
                                }
                            }
                            inputline11 = inputfile11.ReadLine();
                        }
                    }
                    break;
                // "abrirtique" and "abrirtnc" only open a document, with no input file. Later runs
                // such as "itemventa", "pago" or "cerrar" can then add to it or close it one step
                // at a time.
                case "abrirtique":
                    sh.IFOpBegin("AbrirTique");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("AbrirTique", sh);
                    break;
                case "abrirtnc":
                    sh.IFOpBegin("AbrirTiqueNotaCredito");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("AbrirTiqueNotaCredito", sh);
                    break;
                // "abrirfactura" accepts only [cli] lines and passes each one with "AbrirFactura"
                // to enviarCliente. Each [cli] line leads to its own call, and any other tag
                // returns 3.
                case "abrirfactura":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    // The locals are numbered from 12 upward because these unbraced cases share
                    // the switch scope.
                    StreamReader inputfile12 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline12 = inputfile12.ReadLine();
                    while (inputline12 != null && inputline12 != "")
                    {
                        string st = inputline12;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[cli]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarCliente(st, "AbrirFactura", sh))
                                {
                                    cmd_error("Error en datos de parametro [cli]", sh);
                                    return 3;
                                }
                                inputline12 = inputfile12.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "abrirnotacredito" is the same single-tag case with "AbrirNotaCredito".
                case "abrirnotacredito":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile13 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline13 = inputfile13.ReadLine();
                    while (inputline13 != null && inputline13 != "")
                    {
                        string st = inputline13;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[cli]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                // Only [cli] is accepted; items must come from a later run such as
                                // "itemventa".
                                if (!enviarCliente(st, "AbrirNotaCredito", sh))
                                {
                                    cmd_error("Error en datos de parametro [cli]", sh);
                                    return 3;
                                }
                                inputline13 = inputfile13.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "abrirnotadebito" is the same single-tag case with "AbrirNotaDebito".
                case "abrirnotadebito":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile14 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline14 = inputfile14.ReadLine();
                    while (inputline14 != null && inputline14 != "")
                    {
                        string st = inputline14;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[cli]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarCliente(st, "AbrirNotaDebito", sh))
                                {
                                    cmd_error("Error en datos de parametro [cli]", sh);
                                    return 3;
                                }
                                inputline14 = inputfile14.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "abrirrecibo" is the same single-tag case with "AbrirRecibo".
                case "abrirrecibo":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile15 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline15 = inputfile15.ReadLine();
                    while (inputline15 != null && inputline15 != "")
                    {
                        string st = inputline15;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[cli]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarCliente(st, "AbrirRecibo", sh))
                                {
                                    cmd_error("Error en datos de parametro [cli]", sh);
                                    return 3;
                                }
                                inputline15 = inputfile15.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "textofiscal" accepts only [txtadd] lines and sends each through
                // enviarTextAdicional to the document already open on the device. Main opens
                // nothing in this case.
                case "textofiscal":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile16 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline16 = inputfile16.ReadLine();
                    while (inputline16 != null && inputline16 != "")
                    {
                        string st = inputline16;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[txtadd]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarTextAdicional(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [txtadd]", sh);
                                    return 3;
                                }
                                inputline16 = inputfile16.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "itemventa" sends only [item] lines, one enviarItems call per line. Any other
                // tag returns 3 at that line, after the earlier items have been sent.
                case "itemventa":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile17 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline17 = inputfile17.ReadLine();
                    while (inputline17 != null && inputline17 != "")
                    {
                        string st = inputline17;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[item]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItems(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [item]", sh);
                                    return 3;
                                }
                                inputline17 = inputfile17.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "itembonificacion" sends only [bonif] lines through enviarItemBonificacion.
                case "itembonificacion":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile18 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline18 = inputfile18.ReadLine();
                    while (inputline18 != null && inputline18 != "")
                    {
                        string st = inputline18;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[bonif]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarItemBonificacion(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [bonif]", sh);
                                    return 3;
                                }
                                inputline18 = inputfile18.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "subtotalinfo" sends SubtotalInfo and writes seven reply fields: the item count
                // as an int and six amounts as floats. CreateText replaces the previous output.
                case "subtotalinfo":

                    sh.IFOpBegin("SubtotalInfo");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("SubtotalInfo", sh);
                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("CantidadItems: " + sh.IFOpRetIntGet("CantidadItems"));
                        sw.WriteLine("Total: " + sh.IFOpRetFloatGet("Total"));
                        sw.WriteLine("IVA: " + sh.IFOpRetFloatGet("IVA"));
                        sw.WriteLine("Pagado: " + sh.IFOpRetFloatGet("Pagado"));
                        sw.WriteLine("ImpIntPorc: " + sh.IFOpRetFloatGet("ImpIntPorc"));
                        sw.WriteLine("ImpIntFijo: " + sh.IFOpRetFloatGet("ImpIntFijo"));
                        sw.WriteLine("Neto: " + sh.IFOpRetFloatGet("Neto"));
                        sw.Close();
                        // The break sits inside the using block. Leaving the block disposes sw,
                        // and the section's end cannot be reached, which keeps control from
                        // falling into the next case.
                        break;
                    }

                // "subtotalimpreso" writes the same seven fields from the SubtotalImpreso reply.
                case "subtotalimpreso":

                    sh.IFOpBegin("SubtotalImpreso");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("SubtotalImpreso", sh);
                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("CantidadItems: " + sh.IFOpRetIntGet("CantidadItems"));
                        sw.WriteLine("Total: " + sh.IFOpRetFloatGet("Total"));
                        sw.WriteLine("IVA: " + sh.IFOpRetFloatGet("IVA"));
                        sw.WriteLine("Pagado: " + sh.IFOpRetFloatGet("Pagado"));
                        sw.WriteLine("ImpIntPorc: " + sh.IFOpRetFloatGet("ImpIntPorc"));
                        sw.WriteLine("ImpIntFijo: " + sh.IFOpRetFloatGet("ImpIntFijo"));
                        sw.WriteLine("Neto: " + sh.IFOpRetFloatGet("Neto"));
                        sw.Close();
                        // As in "subtotalinfo", the break inside using ends the case and disposes
                        // the writer.
                        break;
                    }

                // "descuentogeneral" accepts only [descgral] lines and sends each through
                // enviarDescuentoGral.
                case "descuentogeneral":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile19 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline19 = inputfile19.ReadLine();
                    while (inputline19 != null && inputline19 != "")
                    {
                        string st = inputline19;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[descgral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarDescuentoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [descgral]", sh);
                                    return 3;
                                }
                                inputline19 = inputfile19.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "recargogeneral" accepts only [recargral] lines; its locals are numbered 91.
                case "recargogeneral":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile91 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline91 = inputfile91.ReadLine();
                    while (inputline91 != null && inputline91 != "")
                    {
                        string st = inputline91;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[recargral]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarRecargoGral(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [recargral]", sh);
                                    return 3;
                                }
                                inputline91 = inputfile91.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "otrotributo" accepts only [otrotributo] lines and passes the port number with
                // each one.
                case "otrotributo":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile20 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline20 = inputfile20.ReadLine();
                    while (inputline20 != null && inputline20 != "")
                    {
                        string st = inputline20;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            case "[otrotributo]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarOtroTributo(st, port, sh))
                                {
                                    cmd_error("Error en datos de parametro [otrotributo]", sh);
                                    return 3;
                                }
                                inputline20 = inputfile20.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // Like the other single-tag cases, this adds payments to whatever document is open
                // on the device. Main sends no open or close here.
                case "pago":

                    if (!File.Exists(Path + "IN_ellix40f.txt"))
                    {
                        using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                        {
                            sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                            sw.Close();
                        }
                        return 3;
                    }

                    StreamReader inputfile21 = new StreamReader(Path + "IN_ellix40f.txt");
                    string inputline21 = inputfile21.ReadLine();
                    while (inputline21 != null && inputline21 != "")
                    {
                        string st = inputline21;
                        string cmd = st.Substring(0, st.IndexOf(";"));
                        switch (cmd)
                        {
                            // Payments are taken from "[pago]" lines. Any other tag returns 3.
                            case "[pago]":
                                st = st.Remove(0, st.IndexOf(";") + 1);
                                if (!enviarPago(st, sh))
                                {
                                    cmd_error("Error en datos de parametro [pago]", sh);
                                    return 3;
                                }
                                inputline21 = inputfile21.ReadLine();
                                break;
                            default:
                                using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                {
                                    sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                    sw.Close();
                                }
                                return 3;
                        }
                    }

                    break;

                // "cerrar" sends one Cerrar operation with no input file, for whatever document
                // the device has open.
                case "cerrar":

                    sh.IFOpBegin("Cerrar");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("Cerrar", sh);
                    // The number label is written in lower case as "numero:", while "generico"
                    // writes "Numero:", so a reader of either file has to match each spelling
                    // exactly.
                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        // Writes the number and type code of the closed document.
                        sw.WriteLine("numero: " + sh.IFOpRetIntGet("Numero"));
                        sw.WriteLine("CodigoTipo: " + sh.IFOpRetIntGet("CodigoTipo"));
                        sw.Close();
                        // The break inside the using block ends the case after disposing the
                        // writer.
                        break;
                    }

                // "infoz" reads "[z];numero;" lines and sends InfoZ with the number as an int. The
                // output file is recreated for each line, so only the last Z's date, time, opening
                // and document count remain. For example, "[z];12;" asks about Z number 12.
                case "infoz":
                    {
                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        StreamReader inputfile22 = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline22 = inputfile22.ReadLine();
                        while (inputline22 != null && inputline22 != "")
                        {
                            string st = inputline22;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            switch (cmd)
                            {
                                case "[z]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    // Convert.ToInt32 throws FormatException for non-numeric text,
                                    // so "[z];abc;" ends the run with an unhandled exception.
                                    int Numero = Convert.ToInt32(st.Substring(0, st.IndexOf(";")));
                                    sh.IFOpBegin("InfoZ");
                                    sh.IFOpParamIntSet("Numero", Numero);
                                    if (sh.IFOpSend(1) == 0)
                                        cmd_error("InfoZ", sh);
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                                    {
                                        sw.WriteLine("Fecha: " + sh.IFOpRetGet("Fecha"));
                                        sw.WriteLine("Hora: " + sh.IFOpRetGet("Hora"));
                                        sw.WriteLine("FechaApertura: " + sh.IFOpRetGet("FechaApertura"));
                                        sw.WriteLine("HoraApertura: " + sh.IFOpRetGet("HoraApertura"));
                                        sw.WriteLine("CantidadDocFiscal: " + sh.IFOpRetIntGet("CantidadDocFiscal"));
                                        sw.Close();
                                    }
                                    break;
                                default:
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                    {
                                        sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                        sw.Close();
                                        // The return sits inside the using block, so the error
                                        // file is disposed before Main returns 3.
                                        return 3;
                                    }

                            }

                            inputline22 = inputfile22.ReadLine();
                        }

                    }

                    break;

                // "ulticomp" answers with the last document number for each type code listed in
                // the file.
                case "ulticomp":
                    {
                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        StreamReader inputfile23 = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline23 = inputfile23.ReadLine();
                        while (inputline23 != null && inputline23 != "")
                        {
                            string st = inputline23;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            switch (cmd)
                            {
                                case "[comp]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    // A non-numeric code makes Convert.ToInt32 throw before any
                                    // operation is sent for that line.
                                    int CodigoTipo = Convert.ToInt32(st.Substring(0, st.IndexOf(";")));
                                    // Expected: "[comp];numero;". The value is passed as "CodigoTipo".
                                    // Each line replaces the output file.
                                    sh.IFOpBegin("Contadores");
                                    sh.IFOpParamIntSet("CodigoTipo", CodigoTipo);
                                    if (sh.IFOpSend(1) == 0)
                                        cmd_error("Contadores", sh);
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                                    {
                                        sw.WriteLine("NumeroUltimoDocumento: " + sh.IFOpRetIntGet("NumeroUltimoDocumento"));
                                        sw.Close();
                                    }
                                    break;
                                default:
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                    {
                                        sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                        sw.Close();
                                        // As in "infoz", returning inside using disposes the error
                                        // writer first.
                                        return 3;
                                    }

                            }

                            inputline23 = inputfile23.ReadLine();
                        }
                    }

                    break;

                // "totalesjornada" reads "[comp];codigo;" lines and writes seven daily totals for
                // each code. The file is recreated per line, so only the last code's totals
                // remain. For example, "[comp];83;" gives the figures from the TotalesJornada
                // section of "totalestique", without the dates or NecesitaZ.
                case "totalesjornada":
                    {
                        if (!File.Exists(Path + "IN_ellix40f.txt"))
                        {
                            using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                            {
                                sw.WriteLine("Error: No existe archivo IN_ellix40f.txt");
                                sw.Close();
                            }
                            return 3;
                        }

                        StreamReader inputfile24 = new StreamReader(Path + "IN_ellix40f.txt");
                        string inputline24 = inputfile24.ReadLine();
                        while (inputline24 != null && inputline24 != "")
                        {
                            string st = inputline24;
                            string cmd = st.Substring(0, st.IndexOf(";"));
                            switch (cmd)
                            {
                                case "[comp]":
                                    st = st.Remove(0, st.IndexOf(";") + 1);
                                    // The code is parsed as an int and passed as CodigoTipo;
                                    // non-numeric text throws here.
                                    int CodigoTipo = Convert.ToInt32(st.Substring(0, st.IndexOf(";")));
                                    sh.IFOpBegin("TotalesJornada");
                                    sh.IFOpParamIntSet("CodigoTipo", CodigoTipo);
                                    if (sh.IFOpSend(1) == 0)
                                        cmd_error("TotalesJornada", sh);
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                                    {
                                        sw.WriteLine("CantidadEmitidos: " + sh.IFOpRetIntGet("CantidadEmitidos"));
                                        sw.WriteLine("CantidadCancelados: " + sh.IFOpRetIntGet("CantidadCancelados"));
                                        sw.WriteLine("Total: " + sh.IFOpRetFloatGet("Total"));
                                        sw.WriteLine("TotalIva: " + sh.IFOpRetFloatGet("TotalIva"));
                                        sw.WriteLine("TotalImpIntFijo: " + sh.IFOpRetFloatGet("TotalImpIntFijo"));
                                        sw.WriteLine("TotalImpIntPorc: " + sh.IFOpRetFloatGet("TotalImpIntPorc"));
                                        sw.WriteLine("TotalOtroTributo: " + sh.IFOpRetFloatGet("TotalOtroTributo"));
                                        sw.Close();
                                    }
                                    break;
                                default:
                                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                                    {
                                        sw.WriteLine("Error: Nombre de Parametro " + cmd + " incorrecto");
                                        sw.Close();
                                        // The return inside using disposes the error writer before
                                        // Main exits with 3.
                                        return 3;
                                    }

                            }

                            inputline24 = inputfile24.ReadLine();
                        }
                    }

                    break;

                // "estado" writes the five Estado fields that "info" puts under [Info], without a
                // heading or blank line.
                case "estado":
                    sh.IFOpBegin("Estado");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("Estado", sh);

                    if (File.Exists(Path + "OUTEllix40f.txt"))
                        File.Delete(Path + "OUTEllix40f.txt");

                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("FechaAperturaJornada: " + sh.IFOpRetGet("FechaAperturaJornada"));
                        sw.WriteLine("HoraAperturaJornada: " + sh.IFOpRetGet("HoraAperturaJornada"));
                        sw.WriteLine("NumeroUltimoZ: " + sh.IFOpRetIntGet("NumeroUltimoZ"));
                        sw.WriteLine("NumeroRegistro: " + sh.IFOpRetGet("NumeroRegistro"));
                        sw.WriteLine("Version: " + sh.IFOpRetGet("Version"));
                        sw.Close();
                    }

                    break;

                // "caracteristicas" adds three capability flags that "info" does not write, each
                // shown as "Si" or "No". DigitosDecimales and ModeloVersion match the info
                // section.
                case "caracteristicas":
                    sh.IFOpBegin("CaracteristicasEquipo");
                    if (sh.IFOpSend(1) == 0)
                        cmd_error("CaracteristicasEquipo", sh);

                    if (File.Exists(Path + "OUTEllix40f.txt"))
                        File.Delete(Path + "OUTEllix40f.txt");

                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTEllix40f.txt"))
                    {
                        sw.WriteLine("AnchoTique: " + sh.IFOpRetIntGet("AnchoTique"));
                        // Each flag is turned into "Si" for a nonzero value and "No" for zero, as
                        // in the totals cases.
                        sw.WriteLine("EmiteTiqueFiscal: " + ((sh.IFOpRetBoolGet("EmiteTiqueFiscal") != 0) ? "Si" : "No"));
                        sw.WriteLine("EmiteTiqueFactura: " + ((sh.IFOpRetBoolGet("EmiteTiqueFactura") != 0) ? "Si" : "No"));
                        sw.WriteLine("EmiteFactura: " + ((sh.IFOpRetBoolGet("EmiteFactura") != 0) ? "Si" : "No"));
                        sw.WriteLine("DigitosDecimales: " + sh.IFOpRetIntGet("DigitosDecimales"));
                        sw.WriteLine("ModeloVersion: " + sh.IFOpRetGet("ModeloVersion"));
                        sw.Close();
                    }

                    break;
                // An unknown command name writes error 100 with the name as given and returns 3.
                // By this point the serial port on sh has already been opened.
                default:
                    using (StreamWriter sw = System.IO.File.CreateText(Path + "OUTError.txt"))
                    {
                        sw.WriteLine("Error: 100  Nombre de Comando " + cmd1 + " incorrecto");
                        sw.Close();
                    }
                    return 3;

            }
            // Commands that reach the end of the switch return 0.
            return 0;
        }
    }
}
