namespace Service
{
    //Por que a verificação de atualização falhou.
    public enum FalhaAtualizacaoEnum
    {
        Conexao,
        Disco,
        Instalador,
        UrlIndisponivel,
        Desconhecida
    }
}
