/*
 * Data classes for a server's capabilities: its version, public-link sharing rules, password
 * policy and theming values, all nested under Capabilities. Public is the only class here whose
 * constructor fills its nested objects, so Public.Password and Public.ExpireDate are non-null on a
 * new instance. Capabilities creates nothing, so Version, Public, PasswordPolicy and Theming stay
 * null until set.
 */
namespace Zenvelia.SDK.Networking.Objects
{
    public class Version
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public int Micro {
            get;
            set;
        }

        /// <summary>
        /// String and Edition are kept beside the numeric parts, and nothing here keeps them in
        /// agreement with Major, Minor and Micro.
        /// </summary>
        public string String { get; set; }

        public string Edition { get; set; }
    }

    public class Password
    {
        public bool Enforced { get; set; }

        public bool Enabled { get; set; }
    }

    public class ExpireDate
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// Days is a plain int, so an unset value reads as 0 rather than null.
        /// </summary>
        public int Days { get; set; }

        public bool Enforced { get; set; }
    }

    public class Public
    {
        public Public()
        {
            Password = new Password();
            ExpireDate = new ExpireDate();
        }

        public bool Enabled { get; set; }

        public Password Password { get; set; }

        public ExpireDate ExpireDate { get; set; }
    }

    public class PasswordPolicy
    {
        public int MinLength { get; set; }

        public bool EnforceNonCommonPassword { get; set; }

        public bool EnforceNumericCharacters { get; set; }

        public bool EnforceSpecialCharacters { get; set; }

        public bool EnforceUpperLowerCase { get; set; }
    }

    public class Theming
    {
        public string Name { get; set; }

        public string Url {
            get;
            set;
        }

        public string Slogan { get; set; }

        public string Color { get; set; }

        public string ColorText { get; set; }

        public string ColorElement { get; set; }

        public string Logo { get; set; }

        public string LogoHeader { get; set; }

        public string Background { get; set; }

        public string BackgroundPlain { get; set; }

        public bool BackgroundDefault { get; set; }
    }

    public class Capabilities
    {
        public Version Version {
            get;
            set;
        }

        public Public Public {
            get;
            set;
        }

        public PasswordPolicy PasswordPolicy { get; set; }

        public Theming Theming { get; set; }
    }
}
