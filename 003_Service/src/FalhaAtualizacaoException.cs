using System;
namespace Service
{
    /// <summary>Uma falha na atualização do programa, com o motivo para a tela explicar.</summary>
    public sealed class FalhaAtualizacaoException : Exception
    {
        /// <summary>
        /// The message is just the enum name; the screen reads Falha to explain the failure.
        /// </summary>
        public FalhaAtualizacaoEnum Falha { get; }

        public FalhaAtualizacaoException(FalhaAtualizacaoEnum falha, Exception? interna = null)
            : base(falha.ToString(), interna)
        {
            Falha = falha;
        }
    }
}
