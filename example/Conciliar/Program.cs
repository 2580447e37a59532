// Does the host's (MileLio's) part: lists the readers, runs one on a folder and prints its coupons.
using ConciliacionesTC;
using MileLio.Commons.Interfaces;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Conciliar
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Setting both the current and default thread culture makes the amounts and other
            // values joined below print in Uruguayan Spanish format, and also covers any threads
            // the reader starts.
            var culture = new CultureInfo("es-UY");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = culture;
            // This is resolved before the working directory changes, so a relative folder is taken
            // from the caller's shell. With fewer than two arguments, folder is null; a blank
            // second argument is kept unchanged.
            var folder = args.Length > 1 && !string.IsNullOrWhiteSpace(args[1]) ? Path.GetFullPath(args[1]) : args.ElementAtOrDefault(1);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            // This sorted list serves both the listing and the exact-name lookup.
            var tipos = typeof(Generic).Assembly.GetTypes()
                .Where(t => t.IsPublic && typeof(IConcileableTC).IsAssignableFrom(t))
                .OrderBy(t => t.Name).ToList();

            if (args.Length == 0)
            {
                // Each reader is built through its parameterless constructor just to show its
                // Nombre.
                foreach (var tipo in tipos)
                    Console.WriteLine("{0,-14} {1}", tipo.Name, ((IExtension)Activator.CreateInstance(tipo)).Nombre);
                return 0;
            }

            try
            {
                // The class name must match exactly, including case.
                var clase = tipos.FirstOrDefault(t => t.Name == args[0]);
                if (clase == null || folder == null)
                    throw new ArgumentException("Uso: Conciliar <clase> <carpeta> [CodigoTarjeta]; sin argumentos lista las clases.");

                var lector = Activator.CreateInstance(clase);
                // The optional third argument overrides CodigoTarjeta before reading starts.
                if (args.Length > 2)
                    ((IExtension)lector).CodigoTarjeta = args[2];

                var cupones = ((IConcileableTC)lector).LeerConciliacion(folder);
                foreach (var c in cupones)
                    Console.WriteLine(string.Join(" | ", c.TarjetaCodigo, c.Fecha.ToString("dd/MM/yyyy"), c.NroTarjeta, c.NroCupon,
                        c.Autorizacion, c.Cuotas, c.MonedaCodigo, c.Monto, c.TipoCupon));
                Console.WriteLine("{0} cupones", cupones.Count);
                return 0;
            }
            catch (Exception ex)
            {
                // Any failure, including the usage error, prints only its message and exits with
                // 1.
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
