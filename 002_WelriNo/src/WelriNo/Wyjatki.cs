using System;

namespace WelriNo
{
    /// <summary>
    /// Zgłaszany, gdy użytkownik anulował uruchamianie systemu.
    /// </summary>
    public class AnulujException : Exception
    {
        public AnulujException(string wiadomosc) : base(wiadomosc)
        {
        }
    }

    /// <summary>
    /// Zgłaszany, gdy na serwerze trwa instalacja aktualizacji.
    /// </summary>
    public class AktualizacjaWTokuException : Exception
    {
    }
}
