/*
 * Possible ways a WT pairing attempt can end, including success.
 */
namespace Service.Wt;

public enum EstadoPareamentoWt { Sucesso, CodigoInvalido, MuitasTentativas, SemConexao, Falha }
