/*
 * Holds three folder path strings set in the Inspector and has no behavior of its own.
 */
using UnityEngine;

public class VehicleCaptureAuto : MonoBehaviour
{
    public string VehicleFolder = null;
    public string IconVehicleFolder = null;
    public string IconVehicleHideFolder = null;
}
