/// <summary>
/// A client as the server lists it: the client form plus the server's ID, the owning account and
/// the last update time.
/// </summary>
public class ClientsResponseData : ClientData
{
    public ClientsResponseData()
    {
    }

    public int ID { get; set; }
    public int CustomerID { get; set; }
    public string UpdatedOn { get; set; }
}
