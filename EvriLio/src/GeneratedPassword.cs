namespace EvriLio
{
    /// <summary>
    /// A made password and the random part of it that may be told to the recipients alone.
    /// </summary>
    public class GeneratedPassword
    {
        public string FullPassword { get; }
        public string RandomText { get; }

        public GeneratedPassword(string full_password, string random_text)
        {
            FullPassword = full_password;
            RandomText = random_text;
        }
    }
}
