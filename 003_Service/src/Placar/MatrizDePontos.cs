using System.Collections.Generic;
using System.Linq;
using Domain.Entities;
using Domain.Enums;

namespace Service.Placar
{
    //Uma linha da matriz: um golpe, os juizes que votaram nele e se ele ja virou ponto.
    public sealed class LinhaDaMatrizDePontos
    {
        public LinhaDaMatrizDePontos(HitEnum golpe) { Golpe = golpe; }
        public HitEnum Golpe { get; }
        public HashSet<DeviceEnum> Juizes { get; } = new();
        public bool TemPonto { get; set; }
    }

    //Mostra, golpe a golpe, quais juizes votaram e se o voto virou ponto. Guarda no maximo o
    //numero de linhas pedido, descartando as mais antigas.
    public sealed class MatrizDePontos
    {
        private readonly int _limiteDeLinhas;
        private readonly List<LinhaDaMatrizDePontos> _linhas = new();
        /// <summary>
        /// Per hit, the index into the row list of the row collecting votes, or null when none;
        /// shifted by the trimming step.
        /// </summary>
        private readonly Dictionary<HitEnum, int?> _linhasAtivas = new();
        private readonly Dictionary<HitEnum, HashSet<DeviceEnum>> _votosAnteriores = new();
        /// <summary>
        /// How many entries of the full points list were already consumed; reset only by
        /// restarting.
        /// </summary>
        private int _pontosProcessados;

        public MatrizDePontos(int limiteDeLinhas) => _limiteDeLinhas = limiteDeLinhas;
        public IReadOnlyList<LinhaDaMatrizDePontos> Linhas => _linhas;

        //So alguns golpes entram na matriz.
        public static bool EhGolpeDaMatriz(HitEnum golpe) => golpe switch
        {
            HitEnum.HeadTech or HitEnum.BodyTech or HitEnum.Punch => true,
            _ => false
        };

        public void Reiniciar()
        {
            _linhas.Clear();
            _linhasAtivas.Clear();
            _votosAnteriores.Clear();
            _pontosProcessados = 0;
        }

        //Os votos chegam como o total atual de cada juiz, entao a diferenca para a ultima vez e o
        //que aconteceu de novo nesse recebimento.
        public void SincronizarVotos(HitEnum golpe, IEnumerable<DeviceEnum> votosAtuais)
        {
            if (!EhGolpeDaMatriz(golpe)) return;

            // Example: previous {A}, now {A,B} registers only B; now {} clears the open rows'
            // judges.
            var votosAgora = votosAtuais.ToHashSet();
            var antesDele = _votosAnteriores.TryGetValue(golpe, out var anteriores)
                ? anteriores : new HashSet<DeviceEnum>();

            foreach (var juiz in votosAgora.Except(antesDele))
                RegistrarJuiz(golpe, juiz);

            if (votosAgora.Count == 0)
            {
                LimparVotosPendentes(golpe);
                // With no votes left, the next vote for this hit looks for an open row again.
                _linhasAtivas[golpe] = null;
            }

            _votosAnteriores[golpe] = votosAgora;
        }

        //Os pontos chegam como a lista inteira, so os novos sao registrados.
        public void SincronizarPontos(IReadOnlyList<HitEnum> pontos)
        {
            // Assumes the list only grows; if it shrinks, nothing new is registered until it
            // passes the old count.
            for (var i = _pontosProcessados; i < pontos.Count; i++)
                RegistrarPonto(pontos[i]);

            _pontosProcessados = pontos.Count;
        }

        //Sem votos, as linhas deste golpe que ainda nao viraram ponto perdem os juizes.
        private void LimparVotosPendentes(HitEnum golpe)
        {
            foreach (var linha in _linhas.Where(x => x.Golpe == golpe && !x.TemPonto))
                linha.Juizes.Clear();
        }

        private void RegistrarJuiz(HitEnum golpe, DeviceEnum juiz)
        {
            var indice = _linhasAtivas.TryGetValue(golpe, out var ativa) ? ativa : null;

            //Usa a linha ativa enquanto ela ainda espera ponto para este golpe; senao reaproveita
            //uma linha aberta do mesmo golpe ou abre uma nova.
            if (indice is not int i || i < 0 || i >= _linhas.Count || _linhas[i].TemPonto || _linhas[i].Golpe != golpe)
            {
                var aRepetir = _linhas.FindIndex(paraOGolpe => !paraOGolpe.TemPonto && paraOGolpe.Golpe == golpe);
                if (aRepetir >= 0)
                    indice = aRepetir;
                else
                {
                    _linhas.Add(new LinhaDaMatrizDePontos(golpe));
                    indice = _linhas.Count - 1;
                }

                _linhasAtivas[golpe] = indice;
            }

            _linhas[indice.Value].Juizes.Add(juiz);
            Cortar();
        }

        private void RegistrarPonto(HitEnum golpe)
        {
            if (!EhGolpeDaMatriz(golpe)) return;

            // A point closes the oldest open row of the same hit.
            var linha = _linhas.FirstOrDefault(x => !x.TemPonto && x.Golpe == golpe);
            if (linha == null)
            {
                //Ponto sem votos visiveis: ainda assim fecha uma linha para ele.
                linha = new LinhaDaMatrizDePontos(golpe);
                _linhas.Add(linha);
            }

            linha.TemPonto = true;

            // The judges voting at the moment of the point are merged into the closed row.
            if (_votosAnteriores.TryGetValue(golpe, out var votos))
                linha.Juizes.UnionWith(votos);

            Cortar();
        }

        //Descarta as linhas mais antigas acima do limite e corrige os indices das linhas ativas.
        private void Cortar()
        {
            if (_linhas.Count <= _limiteDeLinhas) return;

            // Example: limit 10 and 12 rows drops the first 2; an active index 5 becomes 3, index
            // 1 becomes null.
            var cortadas = _linhas.Count - _limiteDeLinhas;
            _linhas.RemoveRange(0, cortadas);

            foreach (var golpe in _linhasAtivas.Keys.ToList())
            {
                var indice = _linhasAtivas[golpe];
                if (indice != null)
                    _linhasAtivas[golpe] = indice.Value - cortadas < 0 ? null : indice.Value - cortadas;
            }
        }
    }
}
