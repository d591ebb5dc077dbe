using System;

namespace WelriNoContracts
{
    /// <summary>
    /// Kontrakt zdalnego serwisu WelriNo (.NET Remoting, tcp://komputer:port/WelriNo).
    /// </summary>
    public interface IWelriNo
    {
        bool AktualizacjaCzyWToku();

        bool AktualizacjaCzyOczekujeInstalacji();

        /// <summary>
        /// Zwraca dane oczekującej aktualizacji z listą zmian w podanym formacie (np. "txt").
        /// </summary>
        DaneAktualizacji AktualizacjaDajInformacje(string formatListyZmian);

        bool AktualizacjaCzyUprawniony(string login, string haslo);

        /// <summary>
        /// Zwraca opis problemów, które nie pozwalają zainstalować aktualizacji, albo pusty tekst.
        /// </summary>
        string AktualizacjaCzyMozeBycZainstalowana(string login, string haslo);

        /// <summary>
        /// Rozpoczyna instalację aktualizacji; postęp udostępnia <see cref="AktualizacjaDajPostep"/>.
        /// </summary>
        void AktualizacjaZainstaluj(string login, string haslo);

        IPostepInstalacji AktualizacjaDajPostep();

        Version LauncherDajNumerWersji();

        byte[] LauncherDajInstalator();

        Version ProgramDajNumerWersji();

        /// <summary>
        /// Zwraca pliki programu spakowane do archiwum zip.
        /// </summary>
        byte[] ProgramPobierzPlikiProgramu();
    }

    public interface IPostepInstalacji
    {
        /// <summary>
        /// Czeka, aż status instalacji będzie inny niż ostatnio zwrócony, i go zwraca.
        /// </summary>
        StatusInstalacji OczekujZmianyStatusu();
    }

    [Serializable]
    public class StatusInstalacji
    {
        public bool CzyZakonczona { get; set; }
        public bool CzyPowodzenie { get; set; }
        public int ProcentZakonczenia { get; set; }
        public string Wiadomosc { get; set; }
    }

    [Serializable]
    public class DaneAktualizacji
    {
        public Version Wersja { get; set; }
        public string ListaZmian { get; set; }
    }
}
