using MileLio.Commons.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ConciliacionesTC.Tests
{
    /// <summary>
    /// Cada test arma una carpeta propia con archivos en el formato del lector y la lee como lo hace el host, bajo es-UY.
    /// </summary>
    public abstract class LectorTest : IDisposable
    {
        /// <summary>
        /// Each test instance gets a new folder, so tests never share files.
        /// </summary>
        protected readonly string Carpeta = Path.Combine(Path.GetTempPath(), "ConciliacionesTC.Tests", Guid.NewGuid().ToString("N"));

        protected LectorTest()
        {
            // Sets comma decimals, which the expected amounts printed by Resumen rely on, e.g.
            // 1234,50.
            CultureInfo.CurrentCulture = new CultureInfo("es-UY");
            // Relative paths then resolve against the test output folder.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Directory.CreateDirectory(Carpeta);
        }

        public void Dispose()
        {
            Directory.Delete(Carpeta, true);
        }

        protected string Archivo(string nombre, params string[] lineas)
        {
            var path = Path.Combine(Carpeta, nombre);
            File.WriteAllLines(path, lineas);
            return path;
        }

        /// <summary>Una fila de columnas separadas por ';', vacias salvo las indicadas.</summary>
        protected static string Fila(int columnas, params (int Indice, string Valor)[] valores)
        {
            // Fila(4, (1, "a")) gives ";a;;".
            var fila = Enumerable.Repeat("", columnas).ToArray();
            foreach (var v in valores)
                fila[v.Indice] = v.Valor;
            return string.Join(";", fila);
        }

        protected List<ICuponConciliacion> Leer(string clase, string codigoTarjeta = null)
        {
            // The class is looked up by name in the readers' assembly. An unknown name makes
            // CreateInstance throw ArgumentNullException.
            var lector = Activator.CreateInstance(typeof(Generic).Assembly.GetType("ConciliacionesTC." + clase));
            if (codigoTarjeta != null)
                ((IExtension)lector).CodigoTarjeta = codigoTarjeta;
            return ((IConcileableTC)lector).LeerConciliacion(Carpeta);
        }

        /// <summary>Los campos del cupon que imprime el ejemplo del host.</summary>
        protected static string Resumen(ICuponConciliacion c)
        {
            // Monto is printed with the current culture, which is es-UY unless a test changes it.
            return string.Join(" | ", c.TarjetaCodigo, c.Fecha.ToString("dd/MM/yyyy"), c.NroTarjeta, c.NroCupon, c.Autorizacion, c.Cuotas, c.MonedaCodigo, c.Monto, c.TipoCupon);
        }

        protected List<string> LeerResumen(string clase, string codigoTarjeta = null)
        {
            return Leer(clase, codigoTarjeta).Select(Resumen).ToList();
        }
    }
}
