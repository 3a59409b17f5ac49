/*
 * Holds helpers for talking to fiscal printers. Text helpers pad or cut strings into fixed-width
 * columns for ticket lines, and PrepararPuerto sets up an Epson host control on a chosen port.
 * Cerrar and Subtotal run one Sam4s driver operation each (begin, send, then read the returned
 * fields) and write those fields as "Name: value" lines into OUTEllix40f.txt under vPath. FPDelay
 * lets callers wait while the Epson control reports itself busy.
 */
using System;
using System.IO;
using System.Threading;

namespace TestDLL
{
    partial class Program
    {
        /// <summary>
        /// Pads vUno on the right with spaces so that vUno plus v2 fill 35 columns, which puts v2
        /// flush right, then adds a newline. For example, "Total" and "12.50" are 10 characters, so
        /// 25 spaces are added. If the two already reach 35 or more, nothing is added and the line
        /// is longer than 35. A null argument throws.
        /// </summary>
        public static string LineaTicket(string vUno, string v2)
        {
            int cantEspacios = 35 - (vUno.Length + v2.Length);

            if (cantEspacios > 0)
            {
                for (int I = 0; I < cantEspacios; I++)
                {
                    vUno += " ";
                }
            }
            return vUno + v2 + Environment.NewLine;
        }

        /// <summary>
        /// Makes Texto exactly CantPosiciones characters long by cutting it or by adding spaces on
        /// the right. For example, ("ABC", 5) gives "ABC  " and ("ABCDEF", 4) gives "ABCD". A
        /// negative CantPosiciones makes Substring throw.
        /// </summary>
        private static string FormatearParaImprimir(string Texto, int CantPosiciones)
        {
            int I;
            //Si el string es mayor que las posiciones disponibles, corto el string
            if (Texto.Length >= CantPosiciones)
            {
                Texto = Texto.Substring(0, CantPosiciones);
            }
            else //sino Completo con espacios hasta la posicion deseada
            {
                for (I = Texto.Length; I < CantPosiciones; I++)
                    Texto = Texto + " ";
            }

            return Texto;
        }

        /**
         * Alinea un Texto que se ubica desde una Posición Inicial hasta la Máxima Longitud del Texto
         * rellenando con espacios a la izquierda del mismo 
         */
        private static string AlinearDerecha(int PosicionInicial, int MaxLongitudTexto, string Texto)
        {
            string Espacios = "";

            // Cantidad a completar para obtener una cadena equivalente a la Máxima Longitud recibida.
            int indiceTamTexto = PosicionInicial + MaxLongitudTexto - Texto.Length + 1;

            // Cantidad de espacios necesarios para completar, descontando la posición inicial de cursor
            int cantEspacios = indiceTamTexto - PosicionInicial;
            // With MaxLongitudTexto 10 and Texto "123.45" (6 chars), the loop adds 5 spaces and
            // the result is 11 characters. When the text is longer than MaxLongitudTexto + 1, the
            // count is zero or negative and Texto comes back unpadded.
            for (int H = 0; H < cantEspacios; H++)
            {
                Espacios += " ";
            }

            // Completar con espacios a izquierda
            return Espacios + Texto;
        }

        /// <summary>
        /// Builds a new Epson host control and hands it back through the ref parameter, then sets
        /// 9600 baud, the port and the standard protocol. It returns true unless one of these steps
        /// throws. In that case it prints the message and returns false.
        /// </summary>
        public static bool PrepararPuerto(string vPuerto, ref EpsonFPHostControlX.EpsonFPHostControl oEpsonFP)
        {
            try
            {
                // If this constructor throws, the caller's oEpsonFP keeps its earlier value,
                // because the assignment never happens.
                oEpsonFP = new EpsonFPHostControlX.EpsonFPHostControlClass();

                oEpsonFP.BaudRate = EpsonFPHostControlX.TxBaudRate.TxBR_9600;

                // Only "USB" and "1" to "16" are matched. Any other text, including "COM1", leaves
                // CommPort at the control's default without an error.
                switch (vPuerto)
                {
                    case "USB": //USB
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_USB;
                        break;
                    case "1":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM1;
                        break;
                    case "2":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM2;
                        break;
                    case "3":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM3;
                        break;
                    case "4":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM4;
                        break;
                    case "5":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM5;
                        break;
                    case "6":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM6;
                        break;
                    case "7":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM7;
                        break;
                    case "8":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM8;
                        break;
                    case "9":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM9;
                        break;
                    case "10":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM10;
                        break;
                    case "11":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM11;
                        break;
                    case "12":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM12;
                        break;
                    case "13":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM13;
                        break;
                    case "14":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM14;
                        break;
                    case "15":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM15;
                        break;
                    case "16":
                       oEpsonFP.CommPort = EpsonFPHostControlX.TxCommPort.TxCP_COM16;
                        break;
                }

                // Baud rate and protocol are set again after the port has been chosen.
                oEpsonFP.BaudRate = EpsonFPHostControlX.TxBaudRate.TxBR_9600;
                oEpsonFP.ProtocolType = EpsonFPHostControlX.TxProtocolType.TxPT_Standard ;

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// When the send reports 0, cmd_error writes OUTError.txt and ends the process, so the
        /// response file is written only after a send that worked.
        /// </summary>
        private static bool Cerrar(string vPath, Sam4sFiscalDriver drv)
        {
            try
            {
                // An operation is opened by name and then sent. Its results can only be read from
                // drv after IFOpSend has returned.
                drv.IFOpBegin("Cerrar");
                if (drv.IFOpSend(1) == 0)
                {
                    cmd_error("Cerrar", drv);
                }
                if (File.Exists(vPath + "OUTEllix40f.txt"))
                {
                    File.Delete(vPath + "OUTEllix40f.txt");
                }
                using (StreamWriter outputFile = File.CreateText(vPath + "OUTEllix40f.txt"))
                {
                    // The response file gets exactly two lines, "Numero: n" and "CodigoTipo: n",
                    // where n is each integer returned by the printer.
                    outputFile.WriteLine("Numero: " + drv.IFOpRetIntGet("Numero").ToString());
                    outputFile.WriteLine("CodigoTipo: " + drv.IFOpRetIntGet("CodigoTipo").ToString());
                    outputFile.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from the driver or from the file I/O go to the one-argument cmd_error
                // with this prefix, and the method returns false.
                cmd_error("Error al Enviar Cerrar: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Asks the printer for the running subtotal of the open receipt and writes seven returned
        /// fields to the response file.
        /// </summary>
        private static bool Subtotal(string vPath, Sam4sFiscalDriver drv)
        {
            try {
            drv.IFOpBegin("SubtotalInfo");
            // As in Cerrar, a failed send ends the process in cmd_error before the file is
            // written.
            if (drv.IFOpSend(1) == 0)
            {
                cmd_error("SubtotalInfo", drv);
             }
            if (File.Exists(vPath + "OUTEllix40f.txt"))
            {
                File.Delete(vPath + "OUTEllix40f.txt");
            }
            using (StreamWriter outputFile = File.CreateText(vPath + "OUTEllix40f.txt"))
            {
                // Joining a float to a string formats it with the current culture. So the decimal
                // separator in this file follows the machine's regional settings, for example
                // "12,5" versus "12.5".
                outputFile.WriteLine("CantidadItems: " + drv.IFOpRetIntGet("CantidadItems"));
                outputFile.WriteLine("Total: " + drv.IFOpRetFloatGet("Total"));
                outputFile.WriteLine("IVA: " + drv.IFOpRetFloatGet("IVA"));
                outputFile.WriteLine("Pagado: " + drv.IFOpRetFloatGet("Pagado"));
                outputFile.WriteLine("ImpIntPorc: " + drv.IFOpRetFloatGet("ImpIntPorc"));
                outputFile.WriteLine("ImpIntFijo: " + drv.IFOpRetFloatGet("ImpIntFijo"));
                outputFile.WriteLine("Neto: " + drv.IFOpRetFloatGet("Neto"));
            }
            return true;
             }
            catch (Exception ex)
            {
                // The failure path is the same as in Cerrar: the message is prefixed, the
                // one-argument cmd_error is called and false is returned.
                cmd_error("Error al Enviar Subtotal : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Blocks the calling thread and polls the control's State every dl milliseconds. There is
        /// no timeout, so it returns only once the state is no longer Busy. With dl of 0,
        /// Thread.Sleep gives up the time slice and the loop polls almost continuously.
        /// </summary>
        public static void FPDelay(EpsonFPHostControlX.EpsonFPHostControl oEpsonFP,int dl){
            while (oEpsonFP.State == EpsonFPHostControlX.TxFiscalState.TxFS_Busy)
            {
                Thread.Sleep(dl);
            }
        }

    }
}
