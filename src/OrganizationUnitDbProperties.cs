/*
 * Process-wide table prefix and schema defaults, plus the module's connection string name.
 */
namespace Zalvotia.Ics.OrganizationUnit;

public static class OrganizationUnitDbProperties
{
    public static string DbTablePrefix { get; set; } = "OrganizationUnit";

    public static string? DbSchema { get; set; } = null;

    public const string ConnectionStringName = "OrganizationUnit";
}
