using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Zenvelia.SDK.Support.Objects;

namespace Zenvelia.SDK.Support.Settings
{
    /// <summary>
    /// Keeps the public properties of T under one key of the current user's registry, one value
    /// per property, named as the property. Ints are stored as DWORD, everything else as text
    /// (enums by member name); a property marked SkipProperty is not stored.
    /// </summary>
    public class RegistryEngine<T> where T : new()
    {
        private readonly string _keyPath;

        public RegistryEngine(string keyPath)
        {
            _keyPath = keyPath;
        }

        public T Holder { get; } = new T();

        /// <summary>
        /// Values missing from the registry leave the Holder's current value.
        /// </summary>
        public void Read()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(_keyPath))
            {
                if (key == null)
                {
                    return;
                }

                foreach (var property in StoredProperties())
                {
                    var value = key.GetValue(property.Name);
                    if (value == null)
                    {
                        continue;
                    }

                    property.SetValue(Holder, property.PropertyType.IsEnum
                        ? Enum.Parse(property.PropertyType, value.ToString())
                        : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
        }

        public void Write()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(_keyPath))
            {
                foreach (var property in StoredProperties())
                {
                    var value = property.GetValue(Holder);
                    if (value == null)
                    {
                        key.DeleteValue(property.Name, false);
                    }
                    else if (value is int)
                    {
                        key.SetValue(property.Name, value, RegistryValueKind.DWord);
                    }
                    else
                    {
                        key.SetValue(property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        private static IEnumerable<PropertyInfo> StoredProperties()
        {
            return typeof(T).GetProperties()
                .Where(p => p.CanRead && p.CanWrite && p.GetCustomAttribute<SkipPropertyAttribute>() == null);
        }
    }
}
