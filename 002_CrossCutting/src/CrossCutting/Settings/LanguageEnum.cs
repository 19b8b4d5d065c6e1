/*
 * Three language choices, numbered 0, 1 and 2 in declared order.
 */
namespace CrossCutting.Settings;

public enum LanguageEnum
{
    Portuguese,
    English,
    Spanish
}
