namespace Zalvotia.Ics.OrganizationUnit.Employees;

/// <summary>
/// The cached last running number given to an employee.
/// </summary>
public class EmployeeLastAutoIdCto
{
    public long AutoId { get; set; }
}
