/*
 * Serial read kinds use explicit values 1 and 2, so a default 0 matches neither member.
 */
namespace CrossCutting.Settings;

public enum TipoDeLeituraSerial
{
    Handshake = 1,
    Quadro = 2,
}
