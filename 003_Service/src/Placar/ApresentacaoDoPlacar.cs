using System.Collections.Generic;
using System.Linq;
using Domain.Entities;
using Domain.Enums;

namespace Service.Placar
{
    //Resultado de um round disputado, ja com os pontos dos dois lados.
    public sealed record ResultadoDoRound(int Round, int PontosAzul, int PontosVermelho);

    public static class ApresentacaoDoPlacar
    {
        //Na segunda tela os lados ficam trocados.
        public static AthleteWinnerEnum AtletaDaEsquerda(bool segundaTela)
            => !segundaTela ? AthleteWinnerEnum.Blue : AthleteWinnerEnum.Red;

        public static AthleteWinnerEnum AtletaDaDireita(bool segundaTela)
            => !segundaTela ? AthleteWinnerEnum.Red : AthleteWinnerEnum.Blue;

        //Um resultado por round encerrado, com o ultimo placar registrado naquele round.
        public static IReadOnlyList<ResultadoDoRound> RoundsDisputados(IEnumerable<MatchLog>? logs)
        {
            // A null log list is treated as no rounds played.
            if (logs == null) return System.Array.Empty<ResultadoDoRound>();

            // Only end-of-round entries count; when a round has several, the last one in input
            // order wins. Rounds come out ascending.
            return logs
                .Where(log => log.History == LogHistoryEnum.EndRound)
                .GroupBy(log => log.Round)
                .OrderBy(grupo => grupo.Key)
                .Select(grupo =>
                {
                    var ultimo = grupo.Last();
                    return new ResultadoDoRound(grupo.Key, ultimo.TotalBluePoints, ultimo.TotalRedPoints);
                })
                .ToList();
        }
    }
}
