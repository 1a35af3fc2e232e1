/*
 * Provides EF Core data access for EmployeeType entities through the ABP generic repository, keyed
 * by Guid. It also adds an IncludeDetails extension that returns the query it is given, whatever
 * include says.
 */
using Microsoft.EntityFrameworkCore;
using Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;
using System;
using System.Linq;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Zalvotia.Ics.OrganizationUnit.Employees
{
    public static class EmployeeTypeEfCoreQueryableExtensions
    {
        public static IQueryable<EmployeeType> IncludeDetails(this IQueryable<EmployeeType> queryable, bool include = true)
        {
            return queryable;
        }
    }
    public class EmployeeTypeRepository : EfCoreRepository<IOrganizationUnitDbContext, EmployeeType, Guid>, IEmployeeTypeRepository
    {
        public EmployeeTypeRepository(IDbContextProvider<IOrganizationUnitDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }
    }
}
