using System.IO;
using System.Text.Json;
using Domain.Entities;
using Domain.Rules;

namespace Service.Retomada
{
    //Guarda o retrato da luta em andamento em um arquivo, na pasta de dados do Windows.
    //A escrita vai para um arquivo temporario e so vira o arquivo definitivo depois: interromper
    //o programa no meio de uma escrita nao deixa um arquivo pela metade. Nenhuma falha de disco
    //derruba o programa.
    public sealed class GuardaDeRetratoEmArquivo : IGuardaDeRetrato
    {
        public string Arquivo => _arquivo;

        public const string NomeDoArquivo = "luta_em_andamento.json";

        //Pasta de dados do aplicativo para o usuario atual, por exemplo
        //%APPDATA%\SulSportScore.
        public static string PastaPadrao { get; } =
            Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "LandeLin");

        private readonly string _arquivo;
        private readonly string _temporario;

        /// <summary>
        /// The temp file sits beside the final file so the move stays inside one folder.
        /// </summary>
        public GuardaDeRetratoEmArquivo(string pasta)
        {
            _arquivo = Path.Combine(pasta, NomeDoArquivo);
            _temporario = _arquivo + ".tmp";
        }

        public void Salvar(RetratoDaLuta retrato)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_arquivo)!);
                // Writing to the temporary file first means a crash mid-write leaves the previous
                // snapshot intact.
                File.WriteAllText(_temporario, JsonSerializer.Serialize(retrato));

                //Troca o arquivo antigo pelo novo de uma vez.
                File.Move(_temporario, _arquivo, true);
            }
            catch (System.Exception)
            {
                //Ignorado de proposito.
            }
        }

        /// <summary>
        /// Returns null when there is no file; an unreadable file or one with a version other than
        /// RetomadaDeLuta.VersaoAtual is set aside and also yields null.
        /// </summary>
        public RetratoDaLuta? Carregar()
        {
            if (!File.Exists(_arquivo)) return null;

            try
            {
                var retrato = JsonSerializer.Deserialize<RetratoDaLuta>(File.ReadAllText(_arquivo));
                if (retrato != null && retrato.Versao == RetomadaDeLuta.VersaoAtual) return retrato;
            }
            catch (System.Exception)
            {
                //Cai no isolamento abaixo.
            }

            // Moving the bad file aside keeps every later start from failing on it again.
            Isolar();
            return null;
        }

        /// <summary>
        /// Deleting is best effort; a failure leaves the old snapshot to be offered for resume.
        /// </summary>
        public void Apagar()
        {
            try { if (File.Exists(_arquivo)) File.Delete(_arquivo); }
            catch (System.Exception) { }
        }

        //Renomeia o que esta ali para nao bloquear a reabertura e para sobrar algo para olhar se
        //alguem quiser entender o que aconteceu.
        private void Isolar()
        {
            try { File.Move(_arquivo, _arquivo + ".corrompido", true); }
            catch (System.Exception) { }
        }
    }
}
