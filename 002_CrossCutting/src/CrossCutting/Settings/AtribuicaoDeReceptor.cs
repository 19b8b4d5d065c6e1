namespace CrossCutting.Settings;

/// <summary>
/// One instance that took a port during a scan.
/// </summary>
public sealed record AtribuicaoDeReceptor(int Instancia, string Porta);
