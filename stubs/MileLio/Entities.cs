// Stand-in for the host's framework (MileLio.Entities): only what ConciliacionesTC calls.
using System;
using MileLio.Commons.Interfaces;

namespace MileLio.Entities
{
    public enum TipoCuponCredito
    {
        Debito,
        Credito,
        CONTADO,
        DEBITO,
        CREDITO,
        Online,
        Offline,
        Desconocido
    }

    public class CuponesConciliacion : ICuponConciliacion
    {
        public string Autorizacion { get; set; }
        public string NroCupon { get; set; }
        public string NroTarjeta { get; set; }
        public string TarjetaBin { get; set; }
        public string TarjetaCodigo { get; set; }
        public string MonedaCodigo { get; set; }
        public string Comentarios { get; set; }
        public string Sucursal { get; set; }
        public string Dato4 { get; set; }
        public string ArchivoImportacion { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime FechaPago { get; set; }
        public decimal? Monto { get; set; }
        public int Cuotas { get; set; }
        public TipoCuponCredito TipoCupon { get; set; }
    }
}
