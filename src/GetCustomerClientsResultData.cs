using System.Collections.Generic;

/// <summary>
/// One page of clients; RecordCount is the total over all pages.
/// </summary>
public class GetCustomerClientsResultData
{
    public GetCustomerClientsResultData()
    {
    }

    public int RecordCount { get; set; }
    public List<ClientsResponseData> Items { get; set; }
}
