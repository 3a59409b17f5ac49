// Stand-in for the fiscal printer's Windows driver library (class Sam4sFiscalDriver), which can't
// be had here. It has only the members that src/ calls. Each operation sent is printed on standard
// output as one line, "Nombre;Parametro=Valor;...;", which is the printer's paper, and the
// printer's answer is taken from COM<N>.txt through ImpresoraArchivo.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TestDLL
{
    public class Sam4sFiscalDriver
    {
        private ImpresoraArchivo impresora;
        private string operacion = "";
        private string enviado = "";
        private Dictionary<string, string> respuesta = new Dictionary<string, string>();

        public int SerialBaudSet(int baudios)
        {
            switch (baudios)
            {
                case 1200:
                case 2400:
                case 4800:
                case 9600:
                case 19200:
                case 38400:
                case 57600:
                case 115200:
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 when there is no COM&lt;N&gt;.txt for the port, that is, no printer on it.
        /// </summary>
        public int SerialPortOpen(int puerto)
        {
            impresora = ImpresoraArchivo.Abrir(puerto);
            return impresora == null ? 0 : 1;
        }

        public int SerialPortClose()
        {
            return 1;
        }

        public void IFOpBegin(string nombre)
        {
            operacion = nombre;
            enviado = nombre + ";";
        }

        public void IFOpParamSet(string nombre, string valor)
        {
            enviado = enviado + nombre + "=" + valor + ";";
        }

        public void IFOpParamIntSet(string nombre, int valor)
        {
            IFOpParamSet(nombre, valor.ToString(CultureInfo.InvariantCulture));
        }

        public void IFOpParamFloatSet(string nombre, double valor)
        {
            IFOpParamSet(nombre, valor.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns 0 when the printer's answer has an Error field, else 1.
        /// </summary>
        public int IFOpSend(int espera)
        {
            Console.WriteLine(enviado);
            respuesta = impresora.Responder(operacion);
            return respuesta.ContainsKey("Error") ? 0 : 1;
        }

        public string IFOpRetGet(string nombre)
        {
            string valor;
            return respuesta.TryGetValue(nombre, out valor) ? valor : "";
        }

        public int IFOpRetIntGet(string nombre)
        {
            string valor = IFOpRetGet(nombre);
            return valor == "" ? 0 : int.Parse(valor, CultureInfo.InvariantCulture);
        }

        public int IFOpRetBoolGet(string nombre)
        {
            return IFOpRetIntGet(nombre);
        }

        public double IFOpRetFloatGet(string nombre)
        {
            string valor = IFOpRetGet(nombre);
            return valor == "" ? 0 : double.Parse(valor, CultureInfo.InvariantCulture);
        }

        public int IFOpErrorGet()
        {
            return IFOpRetIntGet("Error");
        }

        public string IFOpErrorDescGet()
        {
            return IFOpRetGet("ErrorDesc");
        }

        public int IFOpStateGet(string flag)
        {
            string valor = impresora.Estado(flag);
            return valor == null ? 0 : int.Parse(valor, CultureInfo.InvariantCulture);
        }
    }
}
