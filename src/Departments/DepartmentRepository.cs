/*
 * Provides EF Core data access for Department entities through the ABP generic repository, keyed
 * by Guid and working on IOrganizationUnitDbContext. It also adds an IncludeDetails extension that
 * returns the query it is given, whatever include says.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;
using Zalvotia.Ics.OrganizationUnit.EntityFrameworkCore;
using Zalvotia.Ics.OrganizationUnit.Employees;

namespace Zalvotia.Ics.OrganizationUnit.Departments
{
    public static class DepartmentEfCoreQueryableExtensions
    {
        public static IQueryable<Department> IncludeDetails(this IQueryable<Department> queryable, bool include = true)
        {
            return queryable;
        }
    }
    public class DepartmentRepository : EfCoreRepository<IOrganizationUnitDbContext, Department, Guid>, IDepartmentRepository
    {
        public DepartmentRepository(IDbContextProvider<IOrganizationUnitDbContext> dbContextProvider) : base(dbContextProvider)
        {
        }
    }
}
