/*
 * Possible ways a single WT request can end, including success.
 */
namespace Service.Wt;

public enum EstadoRespostaWt { Sucesso, TokenInvalido, SemConexao, Falha }
