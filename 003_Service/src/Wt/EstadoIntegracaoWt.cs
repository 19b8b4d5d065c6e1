/*
 * Possible states of the WT integration, from disabled to connected or failing.
 */
namespace Service.Wt;

public enum EstadoIntegracaoWt
{
    Desabilitado,
    NaoConfigurado,
    Aguardando,
    Conectado,
    SemConexao,
    TokenInvalido
}
