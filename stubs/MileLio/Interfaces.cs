// Stand-in for the host's framework (MileLio.Commons.Interfaces): only what ConciliacionesTC calls.
using System;
using System.Collections.Generic;
using MileLio.Entities;

namespace MileLio.Commons.Interfaces
{
    public interface IExtension
    {
        string Nombre { get; }

        string CodigoTarjeta { get; set; }
    }

    public interface IConcileableTC
    {
        List<ICuponConciliacion> LeerConciliacion(string filesDir);
    }

    public interface ICuponConciliacion
    {
        string Autorizacion { get; }
        string NroCupon { get; }
        string NroTarjeta { get; }
        string TarjetaBin { get; }
        string TarjetaCodigo { get; }
        string MonedaCodigo { get; }
        string Comentarios { get; }
        string Sucursal { get; }
        string Dato4 { get; }
        string ArchivoImportacion { get; }
        DateTime Fecha { get; }
        DateTime FechaPago { get; }
        decimal? Monto { get; }
        int Cuotas { get; }
        TipoCuponCredito TipoCupon { get; }
    }
}
