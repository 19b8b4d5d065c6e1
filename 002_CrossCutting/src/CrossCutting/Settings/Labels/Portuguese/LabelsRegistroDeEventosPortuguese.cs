/*
 * Gives ILabelsRegistroDeEventos the Portuguese captions of the live event log window as fixed
 * literals, with no format slots.
 */
using CrossCutting.Settings.Labels.Interfaces;

namespace CrossCutting.Settings.Labels.Portuguese
{
    public class LabelsRegistroDeEventosPortuguese : ILabelsRegistroDeEventos
    {
        public string Titulo => "Registro de Eventos da Luta";
        public string Subtitulo => "Acompanhe todos os eventos em tempo real";
        public string Filtros => "Filtros";
        /// <summary>
        /// The "valor &gt; 0" is shown to the user as written; it states the filter rule in words
        /// and does not apply it.
        /// </summary>
        public string FiltroApenasPontos => "Apenas pontos (valor > 0)";
        public string LimparRegistro => "Limpar registro";
        public string ColunaTipo => "Tipo";
        public string ColunaDataHora => "Data/Hora";
        public string ColunaDispositivo => "Dispositivo";
        public string ColunaPontos => "Pontos";
        public string ColunaValor => "Valor";
        public string ColunaDescricao => "Descrição";
        public string TotalDeEventos => "Total de eventos";
        public string Dica => "Os eventos mais recentes aparecem no topo";
    }
}
