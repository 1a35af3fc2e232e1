/*
 * Carries the table prefix and schema for the organization unit mapping; it defaults to no prefix
 * and no schema when built without arguments.
 */
using Volo.Abp.EntityFrameworkCore.Modeling;

namespace Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;

public class OrganizationUnitModelBuilderConfigurationOptions : AbpModelBuilderConfigurationOptions
{
    public OrganizationUnitModelBuilderConfigurationOptions(
        string tablePrefix = "",
        string? schema = null)
        : base(
            tablePrefix,
            schema)
    {

    }
}
