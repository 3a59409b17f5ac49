// Stand-in for the fiscal printer, a device that can't be had here: the printer on serial port N
// is the text file COM<N>.txt beside the executable (its format is in README.md). This is the one
// piece that the two stand-ins, Sam4sFiscalDriver and EpsonFPHostControlX, share: it reads that
// file and takes the printer's answers from it.
using System;
using System.Collections.Generic;
using System.IO;

namespace TestDLL
{
    internal class ImpresoraArchivo
    {
        private string[] lineas;
        private bool[] usadas;
        private Dictionary<string, int> ultimaUsada = new Dictionary<string, int>();

        /// <summary>
        /// Reads COM&lt;N&gt;.txt for the port; null when there is none, that is, no printer on it.
        /// </summary>
        public static ImpresoraArchivo Abrir(int puerto)
        {
            string archivo = AppDomain.CurrentDomain.BaseDirectory + "COM" + puerto + ".txt";
            if (!File.Exists(archivo))
                return null;
            ImpresoraArchivo impresora = new ImpresoraArchivo();
            impresora.lineas = File.ReadAllLines(archivo);
            impresora.usadas = new bool[impresora.lineas.Length];
            return impresora;
        }

        /// <summary>
        /// Takes the next not yet used line whose first field is the operation's name. When the
        /// operation has used all its lines, its last one stays in force; with no line at all the
        /// answer is empty.
        /// </summary>
        public Dictionary<string, string> Responder(string operacion)
        {
            for (int i = 0; i < lineas.Length; i++)
            {
                if (!usadas[i] && lineas[i].Split(';')[0] == operacion)
                {
                    usadas[i] = true;
                    ultimaUsada[operacion] = i;
                    break;
                }
            }

            Dictionary<string, string> campos = new Dictionary<string, string>();
            int ultima;
            if (ultimaUsada.TryGetValue(operacion, out ultima))
            {
                // Fields after the name are "Nombre=Valor"; the value may itself hold a '='.
                string[] partes = lineas[ultima].Split(';');
                for (int i = 1; i < partes.Length; i++)
                {
                    int igual = partes[i].IndexOf("=");
                    if (igual > 0)
                        campos[partes[i].Substring(0, igual)] = partes[i].Substring(igual + 1);
                }
            }
            return campos;
        }

        /// <summary>
        /// The value of a state line "Flag=Valor" (a line with no ';'), or null when there is none.
        /// </summary>
        public string Estado(string flag)
        {
            foreach (string linea in lineas)
            {
                if (linea.IndexOf(";") < 0 && linea.StartsWith(flag + "="))
                    return linea.Substring(flag.Length + 1);
            }
            return null;
        }
    }
}
