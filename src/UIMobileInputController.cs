using MS;

/// <summary>
/// Touch controls for mobile builds; its flight part adjusts the speed of the vehicle being flown.
/// </summary>
public class UIMobileInputController : UIBase
{
    public FlyVehicleFunction flyVehicleFunction;
}
