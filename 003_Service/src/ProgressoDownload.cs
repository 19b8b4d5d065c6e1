namespace Service
{
    /// <summary>O andamento do download da atualização.</summary>
    public sealed class ProgressoDownload
    {
        public long BytesBaixados { get; set; }

        public long? TotalBytes { get; set; }

        /// <summary>Null quando o tamanho total não é conhecido.</summary>
        public double? Percentual
        {
            get
            {
                // A zero or negative total counts as unknown instead of being divided by; 40960 of
                // 81920 bytes gives 50.
                if (TotalBytes is not { } total || total <= 0) return null;
                return (double)BytesBaixados / total * 100d;
            }
        }
    }
}
