using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TestDLL.Tests
{
    /// <summary>
    /// One run of TestDLL.exe in a fresh folder of its own: exit code, what it printed (the
    /// operations sent to the printer) and the files it left there.
    /// </summary>
    public class Corrida
    {
        public int Codigo;
        public string Salida;
        public string Carpeta;

        public string Archivo(string nombre)
        {
            string ruta = Path.Combine(Carpeta, nombre);
            return File.Exists(ruta) ? File.ReadAllText(ruta) : null;
        }

        public string Resultado => Archivo("OUTEllix40f.txt");
        public string Error => Archivo("OUTError.txt");

        /// <summary>The operations printed, one a line.</summary>
        public string[] Operaciones => Salida.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
    }

    public static class Programa
    {
        static readonly string Exe = typeof(Programa).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "TestDLL.exe").Value;

        /// <summary>
        /// Copies TestDLL.exe into a new temporary folder, writes COM1.txt (the printer on port 1)
        /// and IN_ellix40f.txt there when given, and runs "mono TestDLL.exe args" in it.
        /// </summary>
        public static Corrida Correr(string com1, string entrada, params string[] args)
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "testdll-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            File.Copy(Exe, Path.Combine(carpeta, "TestDLL.exe"));
            if (com1 != null)
                File.WriteAllText(Path.Combine(carpeta, "COM1.txt"), com1);
            if (entrada != null)
                File.WriteAllText(Path.Combine(carpeta, "IN_ellix40f.txt"), entrada);

            var inicio = new ProcessStartInfo("mono") { WorkingDirectory = carpeta, RedirectStandardOutput = true };
            inicio.ArgumentList.Add("TestDLL.exe");
            foreach (string arg in args)
                inicio.ArgumentList.Add(arg);
            inicio.Environment["MONO_IOMAP"] = "all";
            inicio.Environment["LC_ALL"] = "C";

            using (Process proceso = Process.Start(inicio))
            {
                var salida = proceso.StandardOutput.ReadToEndAsync();
                if (!proceso.WaitForExit(60000))
                {
                    proceso.Kill(true);
                    throw new TimeoutException("TestDLL.exe " + string.Join(" ", args) + " did not end");
                }
                return new Corrida { Codigo = proceso.ExitCode, Salida = salida.Result, Carpeta = carpeta };
            }
        }

        /// <summary>A run on port 1 at 9600 baud.</summary>
        public static Corrida Correr(string com1, string entrada, string comando)
        {
            return Correr(com1, entrada, "1", "9600", comando);
        }
    }
}
