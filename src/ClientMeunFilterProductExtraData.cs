/// <summary>
/// One extra product property a catalogue can be filtered on.
/// </summary>
public class ClientMeunFilterProductExtraData
{
    public ClientMeunFilterProductExtraData()
    {
    }

    public int ConfID { get; set; }
    public string ConfDescription { get; set; }
    public string Value { get; set; }
}
