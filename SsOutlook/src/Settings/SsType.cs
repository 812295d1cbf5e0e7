using System;

namespace SsSettings
{
    /// <summary>
    /// Non-generic part of a setting value: the lock flag set by an administrator.
    /// </summary>
    [Serializable]
    public abstract class SsTypeBase
    {
        public bool Fixed { get; set; }
    }

    /// <summary>
    /// A setting value with its lock flag. The copy constructor with a null source gives the
    /// default value and no lock.
    /// </summary>
    [Serializable]
    public class SsType<T> : SsTypeBase
    {
        public T Value { get; set; }

        public SsType()
        {
        }

        public SsType(T value)
        {
            Value = value;
        }

        public SsType(bool @fixed, T value)
        {
            Fixed = @fixed;
            Value = value;
        }

        public SsType(SsType<T> src)
        {
            if (src != null)
            {
                Fixed = src.Fixed;
                Value = src.Value;
            }
        }
    }
}
