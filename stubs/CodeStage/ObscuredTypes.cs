// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types: the same names and implicit
// conversions, each holding its plain value (nothing is hidden in memory). Arithmetic and
// comparisons go through the conversions to int, float, double, bool and string.
namespace CodeStage.AntiCheat.ObscuredTypes
{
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

        /// <summary>
        /// Reading hands back the stored field as it is, here and in the other four types; in the
        /// toolkit a read decrypts the value and, while its ObscuredCheatingDetector runs, can
        /// report a value changed in memory, which never happens here.
        /// </summary>
        public static implicit operator int(ObscuredInt obscured)
        {
            return obscured.value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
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

        public static implicit operator float(ObscuredFloat obscured)
        {
            return obscured.value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat other && other.value.Equals(value);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public struct ObscuredDouble
    {
        private readonly double value;

        private ObscuredDouble(double value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredDouble(double value)
        {
            return new ObscuredDouble(value);
        }

        public static implicit operator double(ObscuredDouble obscured)
        {
            return obscured.value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredDouble other && other.value.Equals(value);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public struct ObscuredBool
    {
        private readonly bool value;

        private ObscuredBool(bool value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool obscured)
        {
            return obscured.value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    /// <summary>A class like string: null converts to null both ways.</summary>
    public sealed class ObscuredString
    {
        private readonly string value;

        private ObscuredString(string value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString obscured)
        {
            return obscured is null ? null : obscured.value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredString other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value;
        }
    }
}
