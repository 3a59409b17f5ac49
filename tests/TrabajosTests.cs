/*
 * Runs each job as one TestDLL.exe call on port 1 at 9600 baud, with COM1.txt holding the
 * printer's answers and IN_ellix40f.txt the point-of-sale input. Each test checks the exact
 * operations printed and OUTEllix40f.txt. Answers are matched by operation name in file order. An
 * operation with no line gets an empty answer, which counts as success, so most files hold only
 * the lines whose fields show up in the result. Several tests make more than one run from the same
 * COM1.txt; each run starts in a fresh folder, with no lines used yet.
 */
using Xunit;

namespace TestDLL.Tests
{
    /// <summary>
    /// One test a job of ../shared/JOBS.md, each run as the point-of-sale program runs it.
    /// </summary>
    public class TrabajosTests
    {
        [Fact]
        public void EstadoEIdentidad()
        {
            // Two answer lines and one state line; every other operation that info sends gets an
            // empty answer.
            string com1 = "Estado;NumeroUltimoZ=6;Version=1.00;\nDatosContribuyente;CUIT=20000000001;RazonSocial=Comercio;\nGavetaAbierta=1\n";

            var info = Programa.Correr(com1, null, "info");
            Assert.Equal(0, info.Codigo);
            // info reads no input and sends these eight queries in this order.
            Assert.Equal(new[] { "Estado;", "CaracteristicasEquipo;", "DatosContribuyente;", "DocumentoEnCurso;", "FechaHora;", "Ethernet;", "ConfiguracionUSB;", "DescargasPendientes;" }, info.Operaciones);
            // Fields the answer lacks print as empty, such as FechaAperturaJornada, matching the
            // "" that IFOpRetGet returns for a missing name.
            Assert.StartsWith("[Info]\nFechaAperturaJornada: \nHoraAperturaJornada: \nNumeroUltimoZ: 6\nNumeroRegistro: \nVersion: 1.00\n", info.Resultado);
            Assert.Contains("DatosContribuyente\nCUIT: 20000000001\n", info.Resultado);
            Assert.Contains("RazonSocial: Comercio\n", info.Resultado);

            // stateget sends nothing and only reads the state lines.
            var estado = Programa.Correr(com1, null, "stateget");
            Assert.Equal(0, estado.Codigo);
            Assert.Empty(estado.Operaciones);
            // Flags absent from COM1.txt read 0, matching IFOpStateGet's 0 when Estado finds no
            // line.
            Assert.Contains("OffLine: 0\nPocoPapel: 0\nGavetaAbierta: 1\n", estado.Resultado);
        }

        [Fact]
        public void Tique()
        {
            // Only the Cerrar answer reaches the result; SubtotalInfo is sent but its answer is
            // not written.
            string com1 = "SubtotalInfo;CantidadItems=1;Total=25;\nCerrar;Numero=42;CodigoTipo=83;\n";
            // Each tag maps to one line. [cli] is given, but for a tique the expected operations
            // hold nothing built from it.
            string entrada = "[cli];I;Cliente;;CUIT;20000000001;Calle 1;;;\n[item];Pan;2;10.5;21;0;0;P1;7790001;\n[txtadd];Sin sal;\n[bonif];Promo;1;2;21;P1;\n"
                + "[descgral];Descuento;1.5;\n[recargral];Recargo;0.5;\n[pago];25;8;\n[subinfo];\n[cerrar];\n";

            var tique = Programa.Correr(com1, entrada, "tique");

            Assert.Equal(0, tique.Codigo);
            // Parameters go out in input order, with numbers in invariant form such as 10.5.
            // [subinfo] and [cerrar] become operations with no parameters.
            Assert.Equal(new[] {
                "AbrirTique;",
                "ItemVenta;Descripcion=Pan;Cantidad=2;Precio=10.5;IVA=21;TasaAjuste=0;MontoImpIntFijo=0;CodigoInterno=P1;CodigoProducto=7790001;",
                "TextoFiscal;Texto=Sin sal;",
                "ItemBonificacion;Descripcion=Promo;Cantidad=1;Precio=2;IVA=21;CodigoInterno=P1;",
                "DescuentoGeneral;Descripcion=Descuento;Monto=1.5;",
                "RecargoGeneral;Descripcion=Recargo;Monto=0.5;",
                "Pago;Monto=25;CodigoTipo=8;",
                "SubtotalInfo;",
                "Cerrar;" }, tique.Operaciones);
            // The result is the Cerrar answer's fields, one Nombre: Valor a line.
            Assert.Equal("Numero: 42\nCodigoTipo: 83\n", tique.Resultado);
        }

        [Fact]
        public void FacturaConCliente()
        {
            // The eight [cli] fields map one to one, in order, onto AbrirFactura's eight client
            // parameters.
            string entrada = "[cli];I;Cliente SA;Sucursal;CUIT;30000000007;Calle 1;Ciudad;Provincia;\n[item];Pan;1;100;21;0;0;P1;7790001;\n"
                + "[otrotributo];Percepcion IIBB;7;3.5;\n[pago];124.5;8;\n[cerrar];\n";

            // Only Cerrar has an answer line. AbrirFactura, ItemVenta, OtroTributo and Pago get
            // empty answers and so pass.
            var factura = Programa.Correr("Cerrar;Numero=15;CodigoTipo=81;\n", entrada, "factura");

            Assert.Equal(0, factura.Codigo);
            Assert.Equal(new[] {
                "AbrirFactura;ClienteResponsabilidad=I;ClienteRazonSocial1=Cliente SA;ClienteRazonSocial2=Sucursal;ClienteTipoDocumento=CUIT;ClienteNumeroDocumento=30000000007;ClienteDomicilio1=Calle 1;ClienteDomicilio2=Ciudad;ClienteDomicilio3=Provincia;",
                "ItemVenta;Descripcion=Pan;Cantidad=1;Precio=100;IVA=21;TasaAjuste=0;MontoImpIntFijo=0;CodigoInterno=P1;CodigoProducto=7790001;",
                "OtroTributo;Descripcion=Percepcion IIBB;CodigoTipo=7;Monto=3.5;",
                "Pago;Monto=124.5;CodigoTipo=8;",
                "Cerrar;" }, factura.Operaciones);
            Assert.Equal("Numero: 15\nCodigoTipo: 81\n", factura.Resultado);
        }

        [Theory]
        [InlineData("presupuesto", "AbrirPresupuesto", "0")]
        [InlineData("remitox", "AbrirRemitoX", "2")]
        public void NoFiscalConDatosDeTercero(string comando, string apertura, string tipo)
        {
            // [daterce] fields are reordered: the first, I, becomes ResponsabilidadIVA and is sent
            // after the two RazonSocial fields. Empty fields still go out as Nombre= with no
            // value.
            string entrada = "[daterce];I;Tercero;;DNI;12345678;Calle 2;;;\n[item];Pan;1;100;21;0;0;P1;7790001;\n[cerrar];\n";

            var documento = Programa.Correr("Cerrar;Numero=3;CodigoTipo=903;\n", entrada, comando);

            Assert.Equal(0, documento.Codigo);
            // DatosTercero comes before the opening; Tipo is 0 for presupuesto and 2 for remitox.
            Assert.Equal("DatosTercero;Tipo=" + tipo + ";RazonSocial1=Tercero;RazonSocial2=;ResponsabilidadIVA=I;TipoDocumento=DNI;NumeroDocumento=12345678;Domicilio1=Calle 2;Domicilio2=;Domicilio3=;", documento.Operaciones[0]);
            Assert.Equal(apertura + ";", documento.Operaciones[1]);
            Assert.StartsWith("ItemVenta;Descripcion=Pan;", documento.Operaciones[2]);
            Assert.Equal("Cerrar;", documento.Operaciones[3]);
            Assert.Equal("Numero: 3\nCodigoTipo: 903\n", documento.Resultado);
        }

        [Fact]
        public void DocumentoGenerico()
        {
            // The [otro] line must produce no operation; only [texto] lines become TextoNoFiscal.
            var generico = Programa.Correr("Cerrar;Numero=9;CodigoTipo=910;\n", "[texto];Linea uno;\n[otro];x;\n[texto];Linea dos;\n", "generico");

            Assert.Equal(0, generico.Codigo);
            Assert.Equal(new[] { "AbrirDocGenerico;", "TextoNoFiscal;Texto=Linea uno;", "TextoNoFiscal;Texto=Linea dos;", "Cerrar;" }, generico.Operaciones);
            Assert.Equal("Numero: 9\nCodigoTipo: 910\n", generico.Resultado);
        }

        [Fact]
        public void UnaOperacionPorCorrida()
        {
            // One file serves all four runs, and each run reads it afresh.
            string com1 = "SubtotalInfo;CantidadItems=2;Total=121.5;IVA=21.5;\nCerrar;Numero=42;CodigoTipo=83;\n";

            var items = Programa.Correr(com1, "[item];Pan;1;100;21;0;0;P1;7790001;\n[item];Leche;2;1.5;10.5;0;0;P2;7790002;\n", "itemventa");
            Assert.Equal(0, items.Codigo);
            Assert.Equal(new[] {
                "ItemVenta;Descripcion=Pan;Cantidad=1;Precio=100;IVA=21;TasaAjuste=0;MontoImpIntFijo=0;CodigoInterno=P1;CodigoProducto=7790001;",
                "ItemVenta;Descripcion=Leche;Cantidad=2;Precio=1.5;IVA=10.5;TasaAjuste=0;MontoImpIntFijo=0;CodigoInterno=P2;CodigoProducto=7790002;" }, items.Operaciones);

            // The input 100.00 goes out as Monto=100: the amount is sent as a number in invariant
            // form, so the trailing zeros drop.
            var pago = Programa.Correr(com1, "[pago];100.00;8;\n", "pago");
            Assert.Equal(0, pago.Codigo);
            Assert.Equal(new[] { "Pago;Monto=100;CodigoTipo=8;" }, pago.Operaciones);

            var subtotal = Programa.Correr(com1, null, "subtotalinfo");
            Assert.Equal(0, subtotal.Codigo);
            Assert.Equal(new[] { "SubtotalInfo;" }, subtotal.Operaciones);
            // StartsWith allows further lines after the three fields the answer holds.
            Assert.StartsWith("CantidadItems: 2\nTotal: 121.5\nIVA: 21.5\n", subtotal.Resultado);

            var cerrar = Programa.Correr(com1, null, "cerrar");
            Assert.Equal(0, cerrar.Codigo);
            Assert.Equal(new[] { "Cerrar;" }, cerrar.Operaciones);
            // Here the first label is lower-case numero, unlike Numero in the document jobs, and
            // the assertion needs that exact text.
            Assert.Equal("numero: 42\nCodigoTipo: 83\n", cerrar.Resultado);
        }

        [Fact]
        public void AccionesDeLaImpresora()
        {
            // COM1.txt is empty, so every operation succeeds with no fields. Each [audi] line
            // becomes one audit, from its first Z to its last.
            var auditoria = Programa.Correr("", "[audi];1;5;\n[audi];6;9;\n", "auditoria");
            Assert.Equal(0, auditoria.Codigo);
            Assert.Equal(new[] { "ImprimirAuditoriaResumidaPorZ;ZInicial=1;ZFinal=5;", "ImprimirAuditoriaResumidaPorZ;ZInicial=6;ZFinal=9;" }, auditoria.Operaciones);

            var avanzar = Programa.Correr("", null, "avanzarpapel");
            Assert.Equal(0, avanzar.Codigo);
            // With no input file, avanzarpapel sends a single one-line advance.
            Assert.Equal(new[] { "AvanzarPapel;Lineas=1;" }, avanzar.Operaciones);
        }

        [Fact]
        public void TotalesContadoresEInformesX()
        {
            // Answers for Contadores, TotalesJornada, InformeXNoImpreso and InfoZ, shared by five
            // runs.
            string com1 = "Contadores;NumeroUltimoDocumento=15;\nTotalesJornada;CantidadEmitidos=4;Total=500.25;\nInformeXNoImpreso;Numero=3;CantidadTique=12;\n"
                + "InfoZ;Fecha=131226;CantidadDocFiscal=20;\n";

            var totales = Programa.Correr(com1, null, "totalesfa");
            Assert.Equal(0, totales.Codigo);
            // totalesfa sends four queries for type 81, the last with other-tax index 1. The IVA
            // and other-tax queries have no answer lines and pass with empty answers.
            Assert.Equal(new[] { "Contadores;CodigoTipo=81;", "TotalesJornada;CodigoTipo=81;", "TotalesJornadaIva;CodigoTipo=81;", "TotalesJornadaOtroTributo;CodigoTipo=81;IndiceOtroTributo=1;" }, totales.Operaciones);
            // The result opens with the ContadoresFacturaA heading and indents each field by one
            // space.
            Assert.StartsWith("ContadoresFacturaA\n NumeroUltimoDocumento: 15\n", totales.Resultado);
            Assert.Contains(" CantidadEmitidos: 4\n", totales.Resultado);
            Assert.Contains(" Total: 500.25\n", totales.Resultado);

            var informe = Programa.Correr(com1, null, "informexnoimpreso");
            Assert.Equal(0, informe.Codigo);
            Assert.Equal(new[] { "InformeXNoImpreso;" }, informe.Operaciones);
            Assert.StartsWith("InformeXNoImpreso\nNumero: 3\n", informe.Resultado);
            Assert.Contains("CantidadTique: 12\n", informe.Resultado);

            // [comp];83 picks the type, and only the counter query is sent.
            var ultimo = Programa.Correr(com1, "[comp];83;\n", "ulticomp");
            Assert.Equal(0, ultimo.Codigo);
            Assert.Equal(new[] { "Contadores;CodigoTipo=83;" }, ultimo.Operaciones);
            Assert.Equal("NumeroUltimoDocumento: 15\n", ultimo.Resultado);

            var jornada = Programa.Correr(com1, "[comp];83;\n", "totalesjornada");
            Assert.Equal(0, jornada.Codigo);
            Assert.Equal(new[] { "TotalesJornada;CodigoTipo=83;" }, jornada.Operaciones);
            Assert.StartsWith("CantidadEmitidos: 4\n", jornada.Resultado);

            // The InfoZ answer lacks Hora and the opening fields, which print empty in a fixed
            // order.
            var infoz = Programa.Correr(com1, "[z];5;\n", "infoz");
            Assert.Equal(0, infoz.Codigo);
            Assert.Equal(new[] { "InfoZ;Numero=5;" }, infoz.Operaciones);
            Assert.Equal("Fecha: 131226\nHora: \nFechaApertura: \nHoraApertura: \nCantidadDocFiscal: 20\n", infoz.Resultado);
        }

        [Fact]
        public void Configuracion()
        {
            string entrada = "[opset];1;S;\n[opget];1;\n[colaset];2;Gracias por su compra;\n[colaget];2;\n";

            var config = Programa.Correr("Opcion;Valor=5;\nEncabezadoCola;Texto=Gracias por su compra;\n", entrada, "config");

            Assert.Equal(0, config.Codigo);
            Assert.Equal(new[] { "EstablecerOpcion;Numero=1;Valor=S;", "Opcion;Numero=1;", "EstablecerEncabezadoCola;Numero=2;Texto=Gracias por su compra;", "EncabezadoCola;Numero=2;" }, config.Operaciones);
            // The expected text puts the option value right after Valor with no separator, then
            // the line number, " = " and the text.
            Assert.Equal("Valor5\n2 = Gracias por su compra\n", config.Resultado);
        }

        [Fact]
        public void Descargas()
        {
            // The block request repeats while Continuar is 1, and the two Datos fields join into
            // AAABBB.
            var eventos = Programa.Correr("DescargarBloque;Datos=AAA;Continuar=1;\nDescargarBloque;Datos=BBB;Continuar=0;\n", null, "decargareventlog");
            Assert.Equal(0, eventos.Codigo);
            Assert.Equal(new[] { "ComenzarDescargaEventLog;", "DescargarBloque;", "DescargarBloque;" }, eventos.Operaciones);
            Assert.Equal("AAABBB", eventos.Resultado);

            // The first pending query gives one generation, number 5; the second gives none. Three
            // report starts name rep1 to rep3, but only two block answers exist.
            string com1 = "DescargasPendientes;CantidadGeneracionesNoDescargadas=1;PrimerGeneracionNoDescargada=5;\n"
                + "DescargasPendientes;CantidadGeneracionesNoDescargadas=0;PrimerGeneracionNoDescargada=0;\n"
                + "ComenzarDescargaReporte;NombreArchivo=rep1.xml;\nComenzarDescargaReporte;NombreArchivo=rep2.xml;\nComenzarDescargaReporte;NombreArchivo=rep3.xml;\n"
                + "DescargarBloque;Datos=<a>;Continuar=1;\nDescargarBloque;Datos=</a>;Continuar=0;\n";
            var pendientes = Programa.Correr(com1, null, "rptpend");
            Assert.Equal(0, pendientes.Codigo);
            // Reports of types 1, 2 and 3 are each started for generation 5 and downloaded. The
            // second pending query then answers 0, and no further download follows.
            Assert.Equal(new[] {
                "DescargasPendientes;",
                "ComenzarDescargaReporte;TipoReporte=1;NumeroGeneracion=5;", "DescargarBloque;", "DescargarBloque;",
                "ComenzarDescargaReporte;TipoReporte=2;NumeroGeneracion=5;", "DescargarBloque;",
                "ComenzarDescargaReporte;TipoReporte=3;NumeroGeneracion=5;", "DescargarBloque;",
                "DescargasPendientes;" }, pendientes.Operaciones);
            // rep1 takes both block lines. Reports 2 and 3 find no unused DescargarBloque line, so
            // ImpresoraArchivo repeats the last one, Datos=</a> with Continuar=0, and each report
            // gets just </a>.
            Assert.Equal("<a></a>", pendientes.Archivo("rep1.xml"));
            Assert.Equal("</a>", pendientes.Archivo("rep3.xml"));
            // The result is the last pending answer, with indented fields under a
            // DescargasPendientes heading.
            Assert.Equal("DescargasPendientes\n CantidadGeneracionesNoDescargadas: 0\n PrimerGeneracionNoDescargada: 0\n", pendientes.Resultado);
        }
    }
}
