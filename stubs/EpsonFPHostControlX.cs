// Stand-in for the Epson fiscal printer's host control (an ActiveX control in namespace
// EpsonFPHostControlX), a Windows-only part that can't be had here. It has only what src/ uses;
// src/Program.Auxiliares.cs and src/Program.Main.cs spell the enum members differently, so both
// spellings are here. Each command sent is printed on standard output as
// "EpsonFPHostControl;campo;...;", and the answer is the next line of COM<N>.txt named
// EpsonFPHostControl, through ImpresoraArchivo.
using System;
using System.Collections.Generic;
using TestDLL;

namespace EpsonFPHostControlX
{
    public enum TxBaudRate
    {
        TxBR_9600 = 9600,
        TXB_9600BPS = 9600
    }

    public enum TxCommPort
    {
        TxCP_USB = 0,
        TxCP_COM1 = 1,
        TXCP_COMM1 = 1,
        TxCP_COM2 = 2,
        TXCP_COMM2 = 2,
        TxCP_COM3 = 3,
        TXCP_COMM3 = 3,
        TxCP_COM4 = 4,
        TXCP_COMM4 = 4,
        TxCP_COM5 = 5,
        TXCP_COMM5 = 5,
        TxCP_COM6 = 6,
        TXCP_COMM6 = 6,
        TxCP_COM7 = 7,
        TXCP_COMM7 = 7,
        TxCP_COM8 = 8,
        TXCP_COMM8 = 8,
        TxCP_COM9 = 9,
        TXCP_COMM9 = 9,
        TxCP_COM10 = 10,
        TXCP_COMM10 = 10,
        TxCP_COM11 = 11,
        TXCP_COMM11 = 11,
        TxCP_COM12 = 12,
        TXCP_COMM12 = 12,
        TxCP_COM13 = 13,
        TXCP_COMM13 = 13,
        TxCP_COM14 = 14,
        TXCP_COMM14 = 14,
        TxCP_COM15 = 15,
        TXCP_COMM15 = 15,
        TxCP_COM16 = 16,
        TXCP_COMM16 = 16
    }

    public enum TxProtocolType
    {
        TxPT_Standard,
        TXPT_VERBOSE
    }

    public enum TxFiscalState
    {
        TxFS_Busy = 1
    }

    public class EpsonFPHostControl
    {
        private ImpresoraArchivo impresora;
        private List<string> campos = new List<string>();
        private Dictionary<string, string> respuesta = new Dictionary<string, string>();

        public TxBaudRate BaudRate { get; set; }
        public TxCommPort CommPort { get; set; }
        public TxProtocolType ProtocolType { get; set; }

        // Every answer is taken at once, so the control is never busy.
        public TxFiscalState State
        {
            get { return 0; }
        }

        public bool OpenPort()
        {
            impresora = ImpresoraArchivo.Abrir((int)CommPort);
            return impresora != null;
        }

        public bool ClosePort()
        {
            return true;
        }

        public bool AddDataField(string campo)
        {
            campos.Add(campo);
            return true;
        }

        public bool SendCommand()
        {
            string enviado = "EpsonFPHostControl;";
            foreach (string campo in campos)
                enviado = enviado + campo + ";";
            Console.WriteLine(enviado);
            campos.Clear();
            respuesta = impresora.Responder("EpsonFPHostControl");
            return true;
        }

        /// <summary>
        /// The answer's field named by its number ("1=...", "2=..."), or "".
        /// </summary>
        public string GetExtraField(int numero)
        {
            string valor;
            return respuesta.TryGetValue(numero.ToString(), out valor) ? valor : "";
        }
    }

    public class EpsonFPHostControlClass : EpsonFPHostControl
    {
    }
}
