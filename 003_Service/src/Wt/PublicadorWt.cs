using Domain.Entities;
using Domain.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Service.Wt;

/// <summary>
/// Traduz o que acontece na luta e escreve a conversa com a World Taekwondo na caixa de saída, na
/// ordem certa, e sobrevivendo a um desligamento no meio.
/// <para>
/// Cada luta transmitida fica numa sessão da caixa, com posições em sequência. Ao abrir uma sessão
/// nova, as sessões abertas que sobraram são fechadas primeiro, com <c>MATCH_END</c>.
/// </para>
/// </summary>
public sealed class PublicadorWt
{
    private readonly IRepositorioCaixaSaidaWt _repositorio;
    private readonly Func<DateTimeOffset> _relogio;
    private readonly Func<string> _novaSessao;

    /// <summary>A luta que está sendo transmitida agora. <c>null</c>, quando não há nenhuma.</summary>
    private SessaoAtiva? _sessao;

    public PublicadorWt(
        IRepositorioCaixaSaidaWt repositorio,
        Func<DateTimeOffset>? relogio = null,
        Func<string>? novaSessao = null)
    {
        _repositorio = repositorio;
        // Injectable so tests can fix the timestamps written into bodies and CreatedAt.
        _relogio = relogio ?? (() => DateTimeOffset.Now);
        // The "N" format gives 32 hex digits with no hyphens.
        _novaSessao = novaSessao ?? (() => Guid.NewGuid().ToString("N"));
    }

    /// <summary>Se há uma luta sendo transmitida agora.</summary>
    public bool TemSessaoAtiva => _sessao is not null;

    /// <summary>A luta que está sendo transmitida agora — ou <c>null</c>, quando não há nenhuma.</summary>
    public int? FightIdAtivo => _sessao?.FightId;

    /// <summary>Esquece a luta atual sem escrever nada na caixa.</summary>
    public void Esquecer() => _sessao = null;

    /// <summary>
    /// Começa a transmitir <paramref name="luta"/> — ou, com <paramref name="luta"/> vazia, para de
    /// transmitir e fecha o que estava aberto.
    /// </summary>
    /// <remarks>
    /// As sessões abertas que sobraram de antes são fechadas antes — a luta que deixou de ser a atual
    /// precisa do <c>MATCH_END</c>. Quando a luta já foi finalizada, nenhuma sessão nova é aberta.
    /// </remarks>
    /// <returns>
    /// O que ficou na caixa por causa disto: o fechamento de sessões anteriores e a transmissão
    /// recomeçando — o chamador precisa mandar tudo, na ordem.
    /// </returns>
    public IReadOnlyList<ItemCaixaSaidaWt> DefinirLuta(LutaAtivaWt? luta, bool devolverAbertas = true)
    {
        // Cleared first so every early return leaves no active fight. A finalized fight, or none,
        // is never transmitted.
        _sessao = null;

        // With no fight and devolverAbertas false, nothing is read or written, and the repository
        // is not consulted.
        if (luta is null && !devolverAbertas)
        {
            return [];
        }

        var pendentes = new List<ItemCaixaSaidaWt>();
        var abertas = _repositorio.UltimasSessoes();

        // Every open session gets a MATCH_END, except the own session of an incoming fight that
        // is not finalized, which is decided below, either resumed or closed.
        foreach (var passada in abertas.Where(sessao => !sessao.Encerrada && (sessao.FightId != luta?.FightId || luta.Finalizada)))
        {
            pendentes.Add(Descarregar(passada));
        }

        if (luta is null || luta.Finalizada)
        {
            return pendentes;
        }

        var existente = abertas.FirstOrDefault(sessao => sessao.FightId == luta.FightId);

        // Same local fight with the same WT match id: the stored session is resumed. Positions
        // continue after the last stored one, e.g. UltimaPosition 7 gives next 8. Nothing is
        // re-announced.
        if (existente is not null && !existente.Encerrada && existente.IdLutaWt == luta.Identidade.IdLuta)
        {
            _sessao = new SessaoAtiva
            {
                FightId = luta.FightId,
                Sessao = existente.Sessao,
                Identidade = luta.Identidade,
                ProximaPosition = existente.UltimaPosition + 1,
                LutaIniciada = existente.LutaIniciada,
                UltimoPlacar = luta.Estado.Placar,
            };
            return pendentes;
        }

        // Same local fight but a different WT match id: the old session is closed before a new one
        // starts.
        if (existente is not null && !existente.Encerrada)
        {
            pendentes.Add(Descarregar(existente));
        }

        _sessao = new SessaoAtiva
        {
            FightId = luta.FightId,
            Sessao = _novaSessao.Invoke(),
            Identidade = luta.Identidade,
            ProximaPosition = 1,
        };

        // The state is replayed in feed order: MATCH_LOADED, then MATCH_START, then ROUND_START,
        // then MATCH_TIMEOUT. Each step is sent only if the previous condition holds, so a new
        // session is positioned 1 to 4.
        var estado = luta.Estado;

        _sessao.UltimoPlacar = estado.Placar;

        pendentes.Add(EnfileirarAcao(VocabularioWt.LutaCarregada, estado.Round, estado.Restante, estado.Placar));

        if (!estado.Iniciada)
        {
            return pendentes;
        }

        pendentes.Add(EnfileirarAcao(VocabularioWt.LutaIniciada, estado.Round, estado.Restante, estado.Placar));
        _sessao.LutaIniciada = true;

        if (!estado.RoundEmCurso)
        {
            // Between rounds, marking the round as ended stops a later MatchRestTime from
            // sending a second ROUND_END.
            _sessao.RoundEncerrado = true;
            return pendentes;
        }

        pendentes.Add(EnfileirarAcao(VocabularioWt.RoundIniciado, estado.Round, estado.Restante, estado.Placar));

        if (estado.Pausada)
        {
            pendentes.Add(EnfileirarAcao(VocabularioWt.LutaPausada, estado.Round, estado.Restante, estado.Placar));
        }

        return pendentes;
    }

    /// <summary>
    /// Traduz um acontecimento da luta e escreve o que ele vira na caixa de saída.
    /// </summary>
    public IReadOnlyList<ItemCaixaSaidaWt> Processar(RegistroLutaWt registro)
    {
        var sessao = _sessao;

        if (sessao is null)
        {
            return [];
        }

        var pendentes = new List<ItemCaixaSaidaWt>();

        /* O placar de antes deste registro. O descanso não muda o placar guardado. */
        var anterior = sessao.UltimoPlacar;

        // MatchRestTime keeps the stored score, so "anterior" stays the score before the rest
        // on the next records too.
        if (registro.Historico != LogHistoryEnum.MatchRestTime)
        {
            sessao.UltimoPlacar = registro.Placar;
        }

        switch (registro.Historico)
        {
            case LogHistoryEnum.RoundStarted:
                // A round can arrive before any explicit start. MATCH_START is sent once, ahead of
                // the first ROUND_START.
                if (!sessao.LutaIniciada)
                {
                    pendentes.Add(EnfileirarAcao(VocabularioWt.LutaIniciada, registro));
                    sessao.LutaIniciada = true;
                }

                pendentes.Add(EnfileirarAcao(VocabularioWt.RoundIniciado, registro));
                sessao.RoundEncerrado = false;
                break;

            case LogHistoryEnum.MatchRestTime:
                /* Um "ROUND_END" por round, com o placar de antes deste registro. */
                if (!sessao.RoundEncerrado)
                {
                    // The round end is reported with zero time remaining.
                    pendentes.Add(EnfileirarAcao(VocabularioWt.RoundEncerrado, registro.Round, TimeSpan.Zero, anterior));
                    sessao.RoundEncerrado = true;
                }

                break;

            case LogHistoryEnum.RoundPaused:
                pendentes.Add(EnfileirarAcao(VocabularioWt.LutaPausada, registro));
                break;

            case LogHistoryEnum.RoundRunning:
                pendentes.Add(EnfileirarAcao(VocabularioWt.LutaRetomada, registro));
                break;

            case LogHistoryEnum.Joystick:
            case LogHistoryEnum.Hardware:
            case LogHistoryEnum.AddScoreboard:
                /* Vindo de um dispositivo, o voto do juiz não vira ação. */
                if (registro.Historico == LogHistoryEnum.Joystick && registro.Dispositivo is not null)
                {
                    break;
                }

                // Without a hit, an athlete, or a known action for the pair, the record produces
                // nothing, but the score was still stored above.
                if (registro.Golpe is { } golpe &&
                    registro.Atleta is { } atleta &&
                    VocabularioWt.AcaoDoLancamento(golpe, atleta) is { } acaoDoGolpe)
                {
                    pendentes.Add(EnfileirarAcao(acaoDoGolpe, registro, registro.HitLevel));
                }

                break;

            /* Decisão de round: fecha o round e manda o resultado intermediário. */
            case LogHistoryEnum.RoundWinner:
                // A judgment with no athlete neither ends the round nor sends a result.
                if (registro.Atleta is { } vencedorDoRound)
                {
                    // A round already ended by MatchRestTime gets only its result.
                    if (!sessao.RoundEncerrado)
                        pendentes.Add(EnfileirarAcao(VocabularioWt.RoundEncerrado, registro));
                    sessao.RoundEncerrado = true;

                    pendentes.Add(EnfileirarResultado(
                        VocabularioWt.ResultadoDeRound,
                        registro.Round,
                        VocabularioWt.DecisaoDeRound(registro.Motivo),
                        vencedorDoRound,
                        registro.Placar));
                }

                break;

            case LogHistoryEnum.MatchWinner:
                if (registro.Atleta is { } vencedorDecidido)
                {
                    // The result is written before MATCH_END, so it takes the lower position.
                    pendentes.Add(EnfileirarResultado(
                        VocabularioWt.ResultadoDaLuta,
                        null,
                        VocabularioWt.Decisao(registro.Motivo),
                        vencedorDecidido,
                        registro.PlacarDaLuta ?? registro.Placar));

                    pendentes.Add(EnfileirarAcao(VocabularioWt.LutaEncerrada, registro));
                    // Cleared only after MATCH_END is queued, because the enqueue helpers read
                    // _sessao. Records after this are ignored until DefinirLuta runs again.
                    _sessao = null;
                }

                break;

            case LogHistoryEnum.EndMatch:
                // Any other winner value writes nothing, and the session stays open.
                if (registro.VencedorDaLuta is AthleteWinnerEnum.Blue or AthleteWinnerEnum.Red)
                {
                    // A fight-over always reports the decision as "RSC".
                    pendentes.Add(EnfileirarResultado(
                        VocabularioWt.ResultadoDaLuta,
                        null,
                        VocabularioWt.DecisaoDoArbitro,
                        registro.VencedorDaLuta,
                        registro.PlacarDaLuta ?? registro.Placar));

                    /* E a ação que tira a luta do ar na WT. */
                    pendentes.Add(EnfileirarAcao(VocabularioWt.LutaEncerrada, registro));
                    _sessao = null;
                }

                break;
        }

        return pendentes;
    }

    /// <summary>
    /// O tempo da luta agora, como ação <c>MATCH_TIME</c> — ou nada, quando não há luta sendo
    /// transmitida ou ela ainda não começou. Não é gravada na caixa.
    /// </summary>
    public ItemCaixaSaidaWt? Batida(EstadoPlacarWt estado)
    {
        var sessao = _sessao;

        if (sessao is null || !sessao.LutaIniciada)
        {
            return null;
        }

        // Not persisted, but Criar still advances the session's position counter.
        return Criar(sessao, VocabularioWt.RotaActions, VocabularioWt.BatidaDeRelogio,
            position => MontadorWt.Acao(new AcaoWt(
                Acao: VocabularioWt.BatidaDeRelogio,
                HitLevel: 0,
                Round: estado.Round,
                TempoDoRound: estado.Restante,
                Position: position,
                Placar: estado.Placar,
                Instante: _relogio.Invoke(),
                Identidade: sessao.Identidade)));
    }

    /// <summary>
    /// Fecha uma sessão que ficou aberta de uma passada anterior: só o <c>MATCH_END</c>.
    /// </summary>
    private ItemCaixaSaidaWt Descarregar(SessaoGravadaWt aberta)
    {
        // A throwaway session, so closing an old fight never touches _sessao or its counter.
        var sessao = new SessaoAtiva
        {
            FightId = aberta.FightId,
            Sessao = aberta.Sessao,
            Identidade = aberta.Identidade ?? new IdentidadeLutaWt(aberta.IdLutaWt, string.Empty, string.Empty),
            ProximaPosition = aberta.UltimaPosition + 1,
        };

        // The close always carries round 0, zero time and a zeroed score.
        return Persistir(Criar(sessao, VocabularioWt.RotaActions, VocabularioWt.LutaEncerrada,
            position => MontadorWt.Acao(new AcaoWt(
                Acao: VocabularioWt.LutaEncerrada,
                HitLevel: 0,
                Round: 0,
                TempoDoRound: TimeSpan.Zero,
                Position: position,
                Placar: PlacarWt.Zerado,
                Instante: _relogio.Invoke(),
                Identidade: sessao.Identidade))));
    }

    private ItemCaixaSaidaWt EnfileirarAcao(
        string acao,
        RegistroLutaWt registro,
        int hitLevel = 0)
        => EnfileirarAcao(acao, registro.Round, registro.TempoDoRound, registro.Placar, hitLevel);

    private ItemCaixaSaidaWt EnfileirarAcao(
        string acao,
        int round,
        TimeSpan tempo,
        PlacarWt placar,
        int hitLevel = 0)
    {
        // Callers only reach this with _sessao set. DefinirLuta assigns it before enqueuing, and
        // Processar returns early when it is null.
        var sessao = _sessao;

        return Persistir(Criar(sessao!, VocabularioWt.RotaActions, acao,
            position => MontadorWt.Acao(new AcaoWt(
                Acao: acao,
                HitLevel: hitLevel,
                Round: round,
                TempoDoRound: tempo,
                Position: position,
                Placar: placar,
                Instante: _relogio.Invoke(),
                Identidade: sessao!.Identidade))));
    }

    private ItemCaixaSaidaWt EnfileirarResultado(
        string status,
        int? round,
        string decisao,
        AthleteWinnerEnum vencedor,
        PlacarWt placar)
    {
        var sessao = _sessao;

        return Persistir(Criar(sessao!, VocabularioWt.RotaResults, status,
            position => MontadorWt.Resultado(new ResultadoWt(
                Status: status,
                Round: round,
                Position: position,
                Decisao: decisao,
                Vencedor: vencedor,
                Placar: placar,
                Instante: _relogio.Invoke(),
                Identidade: sessao!.Identidade))));
    }

    private ItemCaixaSaidaWt Criar(SessaoAtiva sessao, string rota, string acao, Func<int, string> corpo)
    {
        // Post-increment: with ProximaPosition 5, this item gets 5 and the next gets 6. The
        // position is fixed before the body is built, so the body and the item agree.
        var position = sessao.ProximaPosition++;

        return new ItemCaixaSaidaWt
        {
            FightId = sessao.FightId,
            Sessao = sessao.Sessao,
            Position = position,
            Rota = rota,
            Acao = acao,
            IdLutaWt = sessao.Identidade.IdLuta,
            Corpo = corpo(position),
            CriadoEm = _relogio.Invoke().LocalDateTime,
        };
    }

    private ItemCaixaSaidaWt Persistir(ItemCaixaSaidaWt item)
    {
        // Written to the outbox before being returned, so a restart can resend it even if the
        // caller never sends it.
        _repositorio.Adicionar(item);
        return item;
    }

    /// <summary>
    /// A identificação da luta escrita dentro do corpo de uma das ações do Data Feed — ou
    /// <c>null</c>, quando o corpo não a traz.
    /// </summary>
    public static IdentidadeLutaWt? IdentidadeDoCorpo(string corpo)
    {
        // Any malformed JSON, or any missing data, relationships, competitor or id property, ends
        // in null rather than an exception.
        try
        {
            using var documento = JsonDocument.Parse(corpo);
            var data = documento.RootElement.GetProperty("data");
            var relacionamentos = data.GetProperty("relationships");

            string Id(string nome)
                => relacionamentos.GetProperty(nome).GetProperty("data").GetProperty("id").GetString() ?? string.Empty;

            return new IdentidadeLutaWt(Id("match"), Id("homeCompetitor"), Id("awayCompetitor"));
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Lives only in memory. The outbox rows are what survive a restart, and DefinirLuta rebuilds
    /// from them.
    /// </summary>
    private sealed class SessaoAtiva
    {
        public required int FightId
        {
            get;
            init;
        }

        public required string Sessao
        {
            get;
            init;
        }

        public required IdentidadeLutaWt Identidade
        {
            get;
            init;
        }

        /// <summary>
        /// The next position to hand out in this session. It only grows, and it starts at 1 for a
        /// new session.
        /// </summary>
        public int ProximaPosition
        {
            get;
            set;
        }

        public bool LutaIniciada
        {
            get;
            set;
        }

        /// <summary>
        /// Stays false until a round ends, so that a round's end is reported once.
        /// </summary>
        public bool RoundEncerrado
        {
            get;
            set;
        }

        /// <summary>
        /// Starts zeroed. DefinirLuta overwrites it with the fight's current score.
        /// </summary>
        public PlacarWt UltimoPlacar
        {
            get;
            set;
        } = PlacarWt.Zerado;
    }
}
