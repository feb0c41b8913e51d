/// <summary>
/// Describes a stat modifier: whether copies of it may stack, a duration and a continuous flag. The
/// two subclasses add a float multiplier or an int summand, and Parameter reads their IsStackable
/// and Value. The parameterless constructor sets Duration to -1 and IsStackable to false.
/// </summary>
public class BaseStatModificator
{
    public BaseStatModificator()
    {
        IsStackable = false;
        Duration = -1.0f;
    }

    public BaseStatModificator(bool isStacable, float duration)
    {
        IsStackable = isStacable;
        Duration = duration;
        IsContinius = false;
    }

    public bool IsStackable { get; private set; }
    public bool IsContinius { get; protected set; }
    public float Duration { get; private set; }
}

public class StatModificatorMultiplier : BaseStatModificator
{
    public StatModificatorMultiplier()
    {
        // Parameter adds multiplier values to a running sum that is scaled by BaseValue, so this
        // default of 1 adds the whole base value again.
        Value = 1;
    }

    public StatModificatorMultiplier(bool isStacable, float duration, float value, bool isContinius = false)
                : base(isStacable, duration)
    {
        Value = value;
        IsContinius = isContinius;
    }

    public float Value { get; private set; }
}

public class StatModificatorSummand : BaseStatModificator
{
    public StatModificatorSummand()
    {
        Value = 0;
    }

    public StatModificatorSummand(bool isStacable, float duration, int value, bool isContinius = false)
                : base(isStacable, duration)
    {
        Value = value;
        IsContinius = isContinius;
    }

    /// <summary>
    /// The value is an int, so a summand can never add a fraction.
    /// </summary>
    public int Value { get; private set; }
}
