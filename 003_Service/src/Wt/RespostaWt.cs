using System.Collections.Generic;
namespace Service.Wt
{
    /// <summary>O que uma chamada ao TelreDex resultou, para o painel mostrar e a injeção decidir.</summary>
    public sealed record RespostaWt(EstadoRespostaWt Estado, int? Codigo = null, string? Mensagem = null)
    {
        /// <summary>
        /// Codigo is null when no HTTP response came back; TokenInvalido, SemConexao and Falha all
        /// read as not successful.
        /// </summary>
        public bool Sucesso => Estado == EstadoRespostaWt.Sucesso;
    }

    /// <summary>A resposta da busca de lutas, com as devolvidas já reduzidas a fazer.</summary>
    public sealed record RespostaLutasWt(RespostaWt Resposta, IReadOnlyList<LutaWt> Lutas);
}
