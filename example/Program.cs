/*
 * Console example that boots the host module and inserts one employee from the command line under
 * the given tenant. It prints the new AutoId, then looks the employee up by code, by AutoId and by
 * name.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.MultiTenancy;
using Zalvotia.Ics.OrganizationUnit.Employees;
using Zalvotia.Ics.OrganizationUnit.Example;

// Arguments: name, code and an optional tenant id.
using var application = await AbpApplicationFactory.CreateAsync<OrganizationUnitExampleModule>(
    options => options.Configuration.BasePath = AppContext.BaseDirectory);
await application.InitializeAsync();

using var scope = application.ServiceProvider.CreateScope();
var employees = scope.ServiceProvider.GetRequiredService<IEmployeeRepository>();
Guid? tenantId = args.Length > 2 ? Guid.Parse(args[2]) : null;

using (scope.ServiceProvider.GetRequiredService<ICurrentTenant>().Change(tenantId))
{
    var employee = await employees.InsertAsync(new Employee { TenantId = tenantId, Name = args[0], Code = args[1] });
    Console.WriteLine($"AutoId: {employee.AutoId}");
    // The ?. prints an empty value when a lookup finds nothing.
    Console.WriteLine($"By code: {(await employees.GetAsync(tenantId, args[1]))?.Name}");
    Console.WriteLine($"By AutoId: {(await employees.GetAsync(employee.AutoId))?.Name}");
    Console.WriteLine($"By name: {(await employees.GetByNameAsync(args[0]))?.Code}");
}

await application.ShutdownAsync();
