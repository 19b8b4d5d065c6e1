/*
 * Contract for storing the WT outbox: items are added, taken one pending at a time, then marked
 * sent, failed or refused, with counts, recent sessions and cleanup of old sent items.
 */
using System;
using System.Collections.Generic;
using Domain.Entities;

namespace Service.Wt;

public interface IRepositorioCaixaSaidaWt
{
    void Adicionar(ItemCaixaSaidaWt item);

    ItemCaixaSaidaWt? ProximoPendente();

    int ContarPendentes();
    int ContarRecusados();

    void MarcarEnviado(long id, DateTime enviadoEm);

    void RegistrarFalha(long id, string erro, DateTime? erroHttpEm = null);

    void MarcarRecusado(long id, DateTime recusadoEm, string erro);

    int ReenviarRecusados();

    IReadOnlyList<SessaoGravadaWt> UltimasSessoes();

    void RemoverEnviadosAntesDe(DateTime limite);
}
