// Stand-in for the phone's FM radio (Microsoft.Devices.Radio): off until someone turns it on.
namespace Microsoft.Devices.Radio
{
    public enum RadioPowerMode { On, Off }

    public sealed class FMRadio
    {
        public static readonly FMRadio Instance = new FMRadio();

        public RadioPowerMode PowerMode { get; set; } = RadioPowerMode.Off;
    }
}
