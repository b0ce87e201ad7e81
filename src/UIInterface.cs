/// <summary>
/// A panel that HouseUIManger builds on first use: Initialize once, then Open and Close.
/// </summary>
public interface UIInterface
{
    bool State { get; }

    void Initialize();

    void Open();

    void Close();
}
