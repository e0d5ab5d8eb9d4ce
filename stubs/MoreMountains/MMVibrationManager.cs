// Stand-in for the phone's vibration (Nice Vibrations' MMVibrationManager): prints each haptic.
// Compiled into the game's assembly, as Unity compiles a source plug-in, because HapticTypes is in src/.
namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) => System.Console.WriteLine("Haptic: " + type);
    }
}
