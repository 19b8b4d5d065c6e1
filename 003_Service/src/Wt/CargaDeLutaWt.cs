using System;
using System.Linq;
using Data;
using Domain.Entities;
using Domain.Enums;
using Domain.Rules;
namespace Service.Wt
{
    /// <summary>
    /// As duas consequências de carregar uma luta do placar do TelreDex: o registro local e a conversão
    /// da regra do TelreDex no critério de vitória, para a pré-seleção bater com o que o servidor vai
    /// mandar ao publicar o resultado.
    /// </summary>
    public static class CargaDeLutaWt
    {
        public const int TamanhoNumero = 10;
        /// <summary>Preenche o número do confronto com zeros à esquerda até este tanto, para seguir o Ip. Zero é desligado.</summary>
        public const int DigitosMinimosNumero = 3;
        public const int TamanhoNome = 100;
        public const int TamanhoSigla = 10;
        public const string RegraMelhorDeTres = "BESTOF3";
        public const string RegraConvencional = "CONVENTIONAL";

        public const int RoundsMinimo = 1;
        public const int RoundsMaximo = 5;

        /// <param name="agora">Injetado, para o teste não depender do relógio.</param>
        public static Fight Gravar(BaseContext contexto, LutaWt luta, DateTime agora)
        {
            // Only an active row with the same TelreDex id is reused, so reloading a match updates
            // it; CreatedAt is set only on a new row.
            var existente = contexto.Fights.FirstOrDefault(f => f.IsActive && f.IdLutaWt == luta.IdLuta);
            var fight = existente ?? new Fight { IsActive = true, CreatedAt = agora };

            Aplicar(fight, luta);
            if (existente == null)
                contexto.Fights.Add(fight);

            contexto.SaveChanges();
            return fight;
        }

        /// <summary>Copia os dados da luta para a entidade, cortando tudo no tamanho da coluna.</summary>
        public static void Aplicar(Fight destino, LutaWt luta)
        {
            destino.IdLutaWt = luta.IdLuta;
            destino.IdAzulWt = luta.IdAzul;
            destino.IdVermelhoWt = luta.IdVermelho;
            // Cut to 10 first, then padded to 3: "7" gives "007" and an empty number gives "000".
            destino.MatchNumber = Cortar(luta.Numero, TamanhoNumero).PadLeft(DigitosMinimosNumero, '0');
            destino.BlueAthleteName = Cortar(luta.NomeAzul, TamanhoNome);
            destino.RedAthleteName = Cortar(luta.NomeVermelho, TamanhoNome);
            destino.BlueSigla = Cortar(luta.PaisAzul, TamanhoSigla);
            destino.RedSigla = Cortar(luta.PaisVermelho, TamanhoSigla);
        }

        /// <summary>Converte a regra do TelreDex no critério de vitória do Fight. Null quando não há regra.</summary>
        /// <remarks>
        /// Só as duas regras são conhecidas. Outra regra passa sem conversão.
        /// </remarks>
        public static VictoryCriteriaEnum? CriterioDe(string regra)
        {
            // Null, surrounding spaces and case are ignored: " bestof3 " maps to Rounds.
            var normal = (regra ?? string.Empty).Trim();
            if (normal.Equals(RegraMelhorDeTres, StringComparison.OrdinalIgnoreCase))
                return VictoryCriteriaEnum.Rounds;
            if (normal.Equals(RegraConvencional, StringComparison.OrdinalIgnoreCase))
                return VictoryCriteriaEnum.Points;
            // Null leaves the current criterion in place in AplicarConfiguracao.
            return null;
        }

        /// <summary>
        /// Devolve a configuração efetiva: a do appsettings com o esportivo do servidor por cima, onde vier.
        /// </summary>
        /// <remarks>
        /// Os rounds aceitam só 1 a 5, o que a tela do Ip garante.
        /// </remarks>
        public static MatchConfiguration AplicarConfiguracao(ConfiguracaoDeLutaWt? ovr, MatchConfiguration atual)
        {
            // A copy, so atual is never changed; a property added to MatchConfiguration must be
            // copied here or it falls back to its default.
            var config = new MatchConfiguration
            {
                Id = atual.Id, DifferentialScore = atual.DifferentialScore, MaxGamJeom = atual.MaxGamJeom,
                GamJeomLateSeconds = atual.GamJeomLateSeconds, GamJeomLatePoints = atual.GamJeomLatePoints,
                Rounds = atual.Rounds, RoundTime = atual.RoundTime, KyeShiTime = atual.KyeShiTime,
                RestTime = atual.RestTime, GoldenRoundTime = atual.GoldenRoundTime, PontosGoldenRound = atual.PontosGoldenRound,
                CotaDeVideo = atual.CotaDeVideo, BodyLevel = atual.BodyLevel, HeadLevel = atual.HeadLevel,
                VictoryCriteria = atual.VictoryCriteria,
            };
            if (ovr == null) return config;

            if (CriterioDe(ovr.Regra) is { } criterio) config.VictoryCriteria = criterio;
            // Outside 1 to 5 the current rounds stay: 0 or 6 changes nothing.
            if (ovr.Rounds >= RoundsMinimo && ovr.Rounds <= RoundsMaximo) config.Rounds = ovr.Rounds;
            if (TempoValido(ovr.TempoDoRound) is { } roundTime) config.RoundTime = roundTime;
            if (TempoValido(ovr.TempoDeDescanso) is { } restTime) config.RestTime = restTime;
            if (TempoValido(ovr.TempoMedico) is { } kyeShi) config.KyeShiTime = kyeShi;
            if (TempoValido(ovr.TempoGoldenPoint) is { } gold) config.GoldenRoundTime = gold;
            // Null, zero or negative keeps the current value.
            if (ovr.DiferencaMaxima is { } diferenca && diferenca > 0) config.DifferentialScore = diferenca;
            if (ovr.MaximoGamJeom is { } gamJeom && gamJeom > 0) config.MaxGamJeom = gamJeom;
            // Unlike the other fields, zero is accepted here.
            if (ovr.CotaDeReplay is { } cota && cota >= 0) config.CotaDeVideo = ReplayDeVideo.NormalizarCota(cota);
            return config;
        }

        /// <summary>TimeSpan virado no DateTime da Match (base 01/01/0001); <c>null</c> quando o valor é inválido.</summary>
        /// <remarks>O Ip descarta os zerados ou acima de uma hora e mantém o valor atual; aqui o null faz o mesmo.</remarks>
        private static DateTime? TempoValido(TimeSpan? tempo)
        {
            // The bounds are exclusive, so exactly one hour is rejected and the hours part is
            // always zero. Milliseconds are dropped: 1:30.5 becomes 01:30, and a value under one
            // second passes but stores 00:00.
            if (tempo is not { } t || t <= TimeSpan.Zero || t >= TimeSpan.FromHours(1)) return null;
            var dt = new DateTime(0, DateTimeKind.Unspecified);
            dt = dt.AddMinutes(t.Minutes);
            return dt.AddSeconds(t.Seconds);
        }

        /// <summary>
        /// Diz se o servidor mandou números que não batem com os do placar — a sinalização do Ip entre os
        /// valores esperados e os congelados da luta.
        /// </summary>
        /// <remarks>
        /// A diferença de pontos não é comparada.
        /// </remarks>
        public static bool ConfiguracaoDiverge(ConfiguracaoDeLutaWt? servidor, MatchConfiguration placar)
        {
            if (servidor == null) return false;
            // Only rounds, round time and rest time are compared; the stored side loses
            // milliseconds, so a server time with a fraction of a second always counts as
            // divergent.
            return servidor.Rounds != placar.Rounds
                || servidor.TempoDoRound != Minutos(placar.RoundTime)
                || servidor.TempoDeDescanso != Minutos(placar.RestTime);
        }

        /// <summary>O que a tela mostra quando o servidor trocou os números: o que a luta vai levar.</summary>
        public static string Descrever(int rounds, TimeSpan tempoDoRound, TimeSpan tempoDeDescanso)
            => $"{rounds}×{tempoDoRound:mm\\:ss} ({tempoDeDescanso:mm\\:ss})";

        /// <summary>
        /// All overloads produce the same text: 3 rounds of 2 minutes with 1 minute of rest gives
        /// "3×02:00 (01:00)".
        /// </summary>
        public static string Descrever(ConfiguracaoDeLutaWt configuracao)
            => Descrever(configuracao.Rounds, configuracao.TempoDoRound, configuracao.TempoDeDescanso);

        /// <summary>
        /// Minutos keeps only the minute and second of the stored date.
        /// </summary>
        public static string Descrever(MatchConfiguration configuracao)
            => Descrever(configuracao.Rounds, Minutos(configuracao.RoundTime), Minutos(configuracao.RestTime));

        /// <summary>O tempo guardado no modo data — base 01/01/0001 — de volta em TimeSpan, para comparar.</summary>
        private static TimeSpan Minutos(DateTime valor)
            => new(0, valor.Minute, valor.Second);

        private static string Cortar(string? valor, int tamanho)
        {
            var normal = (valor ?? string.Empty).Trim();
            // Trimmed before cutting, so leading spaces don't use up the length.
            return normal.Length <= tamanho ? normal : normal[..tamanho];
        }
    }
}
