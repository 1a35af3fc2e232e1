/*
 * Provides EF Core data access for DepartmentTeam entities through the ABP generic repository,
 * keyed by Guid. Its details query is built by passing the base queryable through the
 * IncludeDetails extension declared here.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.OrganizationUnit.Employees;
using Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.OrganizationUnit.Departments
{
    public static class DepartmentTeamEfCoreQueryableExtensions
    {
        public static IQueryable<DepartmentTeam> IncludeDetails(this IQueryable<DepartmentTeam> queryable, bool include = true)
        {
            return queryable;
        }
    }
    public class DepartmentTeamRepository : EfCoreRepository<IOrganizationUnitDbContext, DepartmentTeam, Guid>, IDepartmentTeamRepository
    {
        public DepartmentTeamRepository(IDbContextProvider<IOrganizationUnitDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }
        /// <summary>
        /// Every details query goes through IncludeDetails, so any include added to that extension
        /// reaches all callers of WithDetailsAsync. As the extension stands, the result is the
        /// plain queryable.
        /// </summary>
        public override async Task<IQueryable<DepartmentTeam>> WithDetailsAsync()
        {
            return (await GetQueryableAsync()).IncludeDetails();
        }
    }
}
