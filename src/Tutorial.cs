/// <summary>
/// None is zero, the default value, followed by two tutorial steps.
/// </summary>
public enum Tutorial
{
    None, CL1SteeringWheel, CL2Attack
}
