// Stand-in for the anti-cheat plug-in's ObscuredInt and ObscuredFloat. src uses them without importing the
// plug-in's namespace, so they are declared in the global namespace. Each holds its value as is; the
// implicit conversions give it the arithmetic and comparisons of int and float.
using System.Globalization;

public struct ObscuredInt
{
    private readonly int value;

    private ObscuredInt(int value)
    {
        this.value = value;
    }

    public static implicit operator ObscuredInt(int value)
    {
        return new ObscuredInt(value);
    }

    public static implicit operator int(ObscuredInt value)
    {
        return value.value;
    }

    public override string ToString()
    {
        return value.ToString(CultureInfo.CurrentCulture);
    }
}

public struct ObscuredFloat
{
    private readonly float value;

    private ObscuredFloat(float value)
    {
        this.value = value;
    }

    public static implicit operator ObscuredFloat(float value)
    {
        return new ObscuredFloat(value);
    }

    public static implicit operator float(ObscuredFloat value)
    {
        return value.value;
    }

    public override string ToString()
    {
        return value.ToString(CultureInfo.CurrentCulture);
    }
}
