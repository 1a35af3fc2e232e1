/*
 * Empty ABP module class that configures nothing and declares no dependencies.
 */
using Volo.Abp.Modularity;

namespace Zalvotia.Ics.OrganizationUnit;

public class OrganizationUnitDomainModule : AbpModule
{
}
