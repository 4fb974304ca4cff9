/// <summary>
/// Steering input as flags. Both sides held at once is WaitCommand, which steers nowhere.
/// </summary>
[System.Flags]
public enum SteeringCommand
{
    None = 0,
    Left = 1,
    Right = 2,
    WaitCommand = Left | Right,
}

public static class SteeringCommandExtensions
{
    public static bool HasAllFlags(this SteeringCommand value, SteeringCommand flags)
    {
        return (value & flags) == flags;
    }
}
