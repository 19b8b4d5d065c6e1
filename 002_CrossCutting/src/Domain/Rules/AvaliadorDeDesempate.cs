using Domain.Entities;
using Domain.Enums;

namespace Domain.Rules
{
    /// <summary>
    /// Linha do painel de desempate — um critério do regulamento com a pontuação
    /// que cada lado somou nele. É o que a UI mostra como tabela.
    /// </summary>
    /// <param name="Motivo">O critério que a linha mede.</param>
    /// <param name="Azul">Pontuação do lado azul no critério.</param>
    /// <param name="Vermelho">Pontuação do lado vermelho no critério.</param>
    /// <param name="MenorVence">Como o critério desempata: quando verdadeiro, vence o lado com menos pontos (Gam-jeom).</param>
    /// <param name="Decisiva">É o critério que decide — o primeiro em que os lados se diferenciaram.</param>
    public sealed record LinhaDeCriterio(MotivoVitoriaEnum Motivo, int Azul, int Vermelho, bool MenorVence, bool Decisiva);

    /// <summary>
    /// Decisão de desempate com o painel inteiro aberto: o vencedor, o critério que decidiu e a pontuação
    /// que cada lado tirou em cada critério.
    /// </summary>
    public sealed record DecisaoDeDesempate(
        AthleteWinnerEnum? Vencedor,
        MotivoVitoriaEnum Motivo,
        IReadOnlyList<LinhaDeCriterio> Linhas)
    {
        /// <summary>
        /// This gives an empty table, so TemResumo is false and EhEmpateTotal is true.
        /// </summary>
        public static DecisaoDeDesempate SemCriterios() =>
            new(null, MotivoVitoriaEnum.NaoInformado, Array.Empty<LinhaDeCriterio>());

        /// <summary>
        /// Há uma tabela para mostrar.
        /// </summary>
        public bool TemResumo => Linhas.Count > 0;

        /// <summary>Nenhum critério separou os lados.</summary>
        public bool EhEmpateTotal => Vencedor is null;
    }

    /// <summary>
    /// Cascata de desempate: os critérios são medidos na ordem de prioridade e
    /// decide o primeiro em que os lados se diferenciaram. Se nenhum separar,
    /// o resultado é empate total.
    /// </summary>
    public static class AvaliadorDeDesempate
    {
        /// <summary>
        /// The lambdas read GolpesComPonto only when they are called, not when this list is built.
        /// That is why declaring it below this field still works.
        /// </summary>
        private static readonly IReadOnlyList<CriterioDeDesempate> Ordem =
        [
            new(MotivoVitoriaEnum.MaisPontos,
                static partida => (partida.TotalBluePoints, partida.TotalRedPoints)),
            new(MotivoVitoriaEnum.DesempatePorTecnica,
                static partida => (
                    ContarGiros(partida.BlueHits),
                    ContarGiros(partida.RedHits))),
            new(MotivoVitoriaEnum.DesempatePorGiroDeCabeca,
                static partida => (
                    Contar(partida.BlueHits, HitEnum.HeadTech),
                    Contar(partida.RedHits, HitEnum.HeadTech))),
            new(MotivoVitoriaEnum.DesempatePorPrimeiroPonto,
                static partida => QuemFezPrimeiro(partida, static golpe => GolpesComPonto.Contains(golpe))),
            new(MotivoVitoriaEnum.DesempatePorGolpes,
                static partida => (
                    Contar(partida.BlueHits, HitEnum.Hit),
                    Contar(partida.RedHits, HitEnum.Hit))),
            new(MotivoVitoriaEnum.DesempatePorPrimeiroHit,
                static partida => QuemFezPrimeiro(partida, static golpe => golpe == HitEnum.Hit)),
        ];

        /// <summary>
        /// This list leaves out Hit, so the first-point criterion skips clean hits. Those are
        /// judged on their own by the last criterion.
        /// </summary>
        private static readonly HashSet<HitEnum> GolpesComPonto =
        [
            HitEnum.Punch, HitEnum.Body, HitEnum.BodyTech, HitEnum.Head, HitEnum.HeadTech,
        ];

        /// <summary>Os critérios do desempate de round, na ordem em que são avaliados.</summary>
        public static IReadOnlyList<MotivoVitoriaEnum> OrdemDosCriterios =>
            Ordem.Select(criterio => criterio.Motivo).ToList();

        /// <summary>Os critérios do desempate do Golden Round, na ordem em que são avaliados.</summary>
        public static IReadOnlyList<MotivoVitoriaEnum> OrdemDosCriteriosDoGoldenRound =>
            OrdemDoGoldenRound.Select(criterio => criterio.Motivo).ToList();

        /// <summary>
        /// Pergunta e resposta em um passo só.
        /// <c>Vencedor</c> nulo é empate total, e <c>Motivo</c>, <c>NaoInformado</c> nesse caso.
        /// </summary>
        public static (AthleteWinnerEnum? Vencedor, MotivoVitoriaEnum Motivo) Avaliar(CurrentMatch partida)
        {
            // This drops the table and keeps only the winner and the reason.
            var decisao = Decidir(partida);
            return (decisao.Vencedor, decisao.Motivo);
        }

        /// <summary>
        /// A decisão por inteiro: quem venceu, o critério que decidiu e a pontuação
        /// que cada lado tirou em cada critério.
        /// </summary>
        public static DecisaoDeDesempate Decidir(CurrentMatch partida)
            => Decidir(partida, Ordem);

        private static DecisaoDeDesempate Decidir(CurrentMatch partida, IReadOnlyList<CriterioDeDesempate> ordem)
        {
            // This throws before any criterion is measured, so a null match never produces a
            // partial table.
            ArgumentNullException.ThrowIfNull(partida);

            // Todos os critérios entram na tabela; decide o primeiro em que os
            // lados se diferenciaram.
            var linhas = new List<LinhaDeCriterio>(ordem.Count);
            // These are the defaults kept when every criterion ties: no winner and NaoInformado,
            // which together mean a total tie.
            AthleteWinnerEnum? vencedor = null;
            var motivo = MotivoVitoriaEnum.NaoInformado;

            foreach (var criterio in ordem)
            {
                // Each criterion returns the blue value first and the red value second.
                var (pontosAzul, pontosVermelho) = criterio.Medir(partida);

                var decisivo = false;
                // Only the first criterion where the sides differ sets the winner, because
                // vencedor stays set after that. Later criteria are still measured so the table
                // shows every row, but they can no longer change the result.
                if (vencedor == null && pontosAzul != pontosVermelho)
                {
                    // With MenorVence the lower total wins the criterion. For example, Gam-jeom of
                    // 2 for blue and 3 for red gives blue the win.
                    var azulVenceNoCriterio = criterio.MenorVence ? pontosAzul < pontosVermelho : pontosAzul > pontosVermelho;
                    vencedor = azulVenceNoCriterio ? AthleteWinnerEnum.Blue : AthleteWinnerEnum.Red;
                    motivo = criterio.Motivo;
                    decisivo = true;
                }

                // A row is added for every criterion, tied or not, in evaluation order. Decisiva
                // is true on at most one row.
                linhas.Add(new LinhaDeCriterio(
                    criterio.Motivo, pontosAzul, pontosVermelho, criterio.MenorVence, decisivo));
            }

            return new DecisaoDeDesempate(vencedor, motivo, linhas);
        }

        /// <summary>
        /// Only exact matches are counted. HeadTech is counted both in the spinning total and in
        /// the head-technique criterion, so it can affect two rows.
        /// </summary>
        private static int Contar(List<HitEnum> golpes, HitEnum tipo) =>
            golpes.Count(golpe => golpe == tipo);

        /// <summary>
        /// Golpes giratórios, nas duas áreas.
        /// </summary>
        private static int ContarGiros(List<HitEnum> golpes) =>
            Contar(golpes, HitEnum.BodyTech) + Contar(golpes, HitEnum.HeadTech);

        /// <summary>
        /// Deliberação do Golden Round, critério a critério:
        ///
        /// <list type="number">
        /// <item>quem marcou soco;</item>
        /// <item>mais golpes limpos (Hit);</item>
        /// <item>mais rounds vencidos;</item>
        /// <item>menos Gam-jeom, somando todos os rounds e o atual.</item>
        /// </list>
        /// </summary>
        public static DecisaoDeDesempate DecidirGoldenRound(CurrentMatch partida)
            => Decidir(partida, OrdemDoGoldenRound);

        /// <summary>
        /// In the rounds-won count, a round with equal points counts for neither side. The Gam-jeom
        /// row is the only one where the lower total wins.
        /// </summary>
        private static readonly IReadOnlyList<CriterioDeDesempate> OrdemDoGoldenRound =
        [
            new(MotivoVitoriaEnum.DesempatePorPunho,
                static partida => (MarcouSoco(partida.BlueHits), MarcouSoco(partida.RedHits))),
            new(MotivoVitoriaEnum.DesempatePorGolpes,
                static partida => (
                    Contar(partida.BlueHits, HitEnum.Hit),
                    Contar(partida.RedHits, HitEnum.Hit))),
            new(MotivoVitoriaEnum.RoundsVencidos,
                static partida => (
                    partida.PlacaresDosRounds.Count(placar => placar.PontosAzul > placar.PontosVermelho),
                    partida.PlacaresDosRounds.Count(placar => placar.PontosVermelho > placar.PontosAzul))),
            // Todos os rounds gravados mais o Gam-jeom do round atual.
            new(MotivoVitoriaEnum.DesempatePorGamJeom,
                static partida => (
                    partida.PlacaresDosRounds.Sum(placar => placar.GamJeomAzul) + partida.BlueGamJeom,
                    partida.PlacaresDosRounds.Sum(placar => placar.GamJeomVermelho) + partida.RedGamJeom),
                true),
        ];

        /// <summary>
        /// This gives 1 or 0 for whether a punch was scored at all, not a count. Three punches
        /// against one punch is a tie here.
        /// </summary>
        private static int MarcouSoco(List<HitEnum> golpes) => golpes.Contains(HitEnum.Punch) ? 1 : 0;

        /// <summary>
        /// O lado que registrou primeiro, na sequência de golpes da partida, um golpe
        /// aceito por <paramref name="conta"/>. Sem nenhum, os dois ficam com zero.
        /// </summary>
        private static (int Blue, int Red) QuemFezPrimeiro(
            CurrentMatch partida,
            Func<HitEnum, bool> conta)
        {
            // This relies on SequenciaDeGolpes being in the order the hits happened. If no entry
            // matches, FirstOrDefault gives null and both sides get zero, so the criterion can't
            // decide.
            var primeiro = partida.SequenciaDeGolpes.FirstOrDefault(registro => conta(registro.Golpe))?.Atleta;
            return primeiro switch
            {
                AthleteWinnerEnum.Blue => (1, 0),
                AthleteWinnerEnum.Red => (0, 1),
                _ => (0, 0),
            };
        }
    }
}
