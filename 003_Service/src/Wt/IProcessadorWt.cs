namespace Service.Wt;

//Envia o placar de uma quadra para o WT.
public interface IProcessadorWt
{
    /// <summary>
    /// Handles one stored fight record for the WT server.
    /// </summary>
    void Processar(RegistroLutaWt registro);

    /// <summary>
    /// A null fight id means no fight is linked to the court.
    /// </summary>
    void DefinirLuta(int? fightId, EstadoPlacarWt estado, bool finalizada);

    //O placar mudou na tela.
    void Bater(EstadoPlacarWt estado);

    //Desliga a integração e esquece o que já foi mandado.
    void Esquecer();
}
