/// <summary>
/// Reply of the client list query: one page of the account's clients.
/// </summary>
public class GetCustomerClientsData : defaultData
{
    public GetCustomerClientsData()
    {
    }

    public GetCustomerClientsResultData Result { get; set; }
}
