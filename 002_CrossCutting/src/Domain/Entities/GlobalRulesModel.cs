/*
 * Holds the global rules record: display language, optional logo, an old-version flag, the linked
 * match configuration, point values for head, body and punch hits, and how many judges confirm a
 * hit.
 */
using CrossCutting.Settings;

namespace Domain.Entities;

public class GlobalRulesModel
{
    public int Id { get; set; }
    
    public LanguageEnum Language { get; set; }

    public byte[]? Logo { get; set; }
    public bool OldVersion { get; set; }
    /// <summary>
    /// The navigation property below may be null even while this id names a configuration, so read
    /// the id when only the key is needed.
    /// </summary>
    public int MatchConfigurationId { get; set; }  // FK puro
    
    // Navegação (opcional)
    public MatchConfiguration? MatchConfiguration { get; set; }
    public int HeadPoints{ get; set; }
    public int HeadTechPoints{ get; set; }
    public int BodyPoints{ get; set; }
    public int BodyTechPoints{ get; set; }
    public int PunchPoints{ get; set; }
    public int JudgesCountToConfirm { get; set; }

    /// Configuracao de botoes dos joysticks (opcional).
    public string? JoystickConfig { get; set; }
}
