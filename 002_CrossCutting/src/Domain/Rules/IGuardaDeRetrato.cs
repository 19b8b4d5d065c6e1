using Domain.Entities;

namespace Domain.Rules;

/// <summary>
/// Guarda, carrega e apaga o retrato da luta em andamento.
/// </summary>
public interface IGuardaDeRetrato
{
    /// <summary>
    /// Grava o retrato atual da luta.
    /// </summary>
    void Salvar(RetratoDaLuta retrato);

    /// <summary>
    /// Devolve o último retrato guardado, ou null se ainda não há.
    /// </summary>
    RetratoDaLuta? Carregar();

    /// <summary>Apaga o retrato guardado.</summary>
    void Apagar();
}
