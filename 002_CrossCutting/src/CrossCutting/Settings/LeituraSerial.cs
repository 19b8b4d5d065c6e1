namespace CrossCutting.Settings;

/// <summary>
/// One line read from the receiver. Quadro is null for a handshake.
/// </summary>
public sealed record LeituraSerial(TipoDeLeituraSerial Tipo, FrameRecept? Quadro);
