/*
 * Holds one fight's record: match number, athlete names, siglas and academy logos, creation time,
 * an active flag, the Wt identifiers and its match logs.
 */
using System;
using System.Collections.Generic;

namespace Domain.Entities;

public class Fight
{
    public int Id { get; set; }
    public string MatchNumber { get; set; }
    public string BlueAthleteName { get; set; }
    public string RedAthleteName { get; set; }
    public string BlueSigla { get; set; }
    public string RedSigla { get; set; }
    public byte[] BlueLogoAcademia { get; set; }
    public byte[] RedLogoAcademia { get; set; }
    public DateTime CreatedAt { get; set; }
    public bool IsActive { get; set; }
    public string IdLutaWt { get; set; }
    public string IdAzulWt { get; set; }
    public string IdVermelhoWt { get; set; }

    /// <summary>
    /// Starts as an empty list, so a new Fight never exposes a null MatchLogs collection.
    /// </summary>
    public ICollection<MatchLog> MatchLogs { get; set; } = new List<MatchLog>();
}
