/// <summary>
/// Device the program runs on (ShareMethods.curDeviceType). The other spellings are aliases of the same devices.
/// </summary>
public enum MyDeviceType
{
    iPad,
    iPhone,
    Android,
    AndroidPad,
    Windows,
    MacOS,
    IPhone = iPhone,
    iOS = iPad,
    IOS = iPad,
    ios = iPad,
    IosCS = iPad,
    PCWindow = Windows,
    OnlyQtWindows = Windows,
    Mac = MacOS
}
