/*
 * Pairs a country's name and code with its flag file name, and joins code and name for display.
 */
namespace Domain.Entities;

public class CountryFlag
{
    public string CountryName { get; set; } = string.Empty;
    public string FlagFileName { get; set; } = string.Empty;
    public string Code { get; set; } = string.Empty;

    public string DisplayName => Code + " - " + CountryName;
}
