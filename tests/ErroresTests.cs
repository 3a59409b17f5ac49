/*
 * Runs TestDLL.exe with bad arguments, missing files or a printer that answers with an error. Each
 * run checks the exit code, the start of OUTError.txt and that no OUTEllix40f.txt was written.
 */
using Xunit;

namespace TestDLL.Tests
{
    /// <summary>
    /// Job 13: each way a run fails, with its exit code and what OUTError.txt says.
    /// </summary>
    public class ErroresTests
    {
        /// <summary>
        /// Cases: two arguments only; a rate SerialBaudSet rejects; port 5 with no COM5.txt; an
        /// unknown command; three commands that need IN_ellix40f.txt but lack it; an unknown tag;
        /// and a quantity that is not a number.
        /// </summary>
        [Theory]
        [InlineData("1 9600", null, -1000, "Error: 999 insuficientes parámetros\nUso: test [numero_puerto] [baudios] [prueba]\n")]
        [InlineData("1 1234 info", null, 2, "Error: 998 no se pudo configurar la velocidad 1234\n")]
        [InlineData("5 9600 info", null, 2, "Error: 997 no se pudo abrir el puerto serial 5\n")]
        [InlineData("1 9600 vender", null, 3, "Error: 100  Nombre de Comando vender incorrecto\n")]
        [InlineData("1 9600 factura", null, 3, "Error: No existe archivo IN_ellix40f.txt\n")]
        [InlineData("1 9600 tnc", null, 3, "Error: No existe archivo IN_ellix40f.txt\n")]
        [InlineData("1 9600 recargogeneral", null, 3, "Error: No existe archivo IN_ellix40f.txt\n")]
        [InlineData("1 9600 tique", "[item];Pan;1;100;21;0;0;P1;7790001;\n[xyz];1;\n", 3, "Error: Nombre de Parametro [xyz] incorrecto\n")]
        [InlineData("1 9600 itemventa", "[item];Pan;dos;100;21;0;0;P1;7790001;\n", 1, "Error al Enviar Item: ")]
        public void ErrorDeLaCorrida(string argumentos, string entrada, int codigo, string error)
        {
            // com1 is empty, so COM1.txt exists and opens but answers every operation with no
            // fields. For the first case, -1000 & 0xFF is 24.
            var corrida = Programa.Correr("", entrada, argumentos.Split(' '));

            // Under Mono the exit code is the low byte of what Main returns.
            Assert.Equal(codigo & 0xFF, corrida.Codigo);
            Assert.StartsWith(error, corrida.Error);
            Assert.Null(corrida.Resultado);
        }

        [Fact]
        public void LaImpresoraRechazaLaOperacion()
        {
            // The ItemVenta line carries an Error field, so IFOpSend returns 0. The two lines
            // without ';' are state flags read through Estado.
            string com1 = "ItemVenta;Error=12;ErrorDesc=Precio invalido;\nSinPapel=1\nDocumentoAbierto=1\n";

            var corrida = Programa.Correr(com1, "[item];Pan;1;100;21;0;0;P1;7790001;\n[item];Leche;1;2;21;0;0;P2;7790002;\n", "itemventa");

            Assert.Equal(1, corrida.Codigo);
            // Once the first item is refused, the second is never sent.
            Assert.Single(corrida.Operaciones);
            Assert.StartsWith("Error  : 12 , Precio invalido, ItemVenta\n", corrida.Error);
            Assert.Contains("\nSinPapel: 1\n", corrida.Error);
            Assert.Contains("\nDocumentoAbierto: 1\n", corrida.Error);
        }
    }
}
