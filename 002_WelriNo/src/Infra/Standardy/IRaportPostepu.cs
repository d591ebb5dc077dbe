namespace Infra.Standardy
{
    /// <summary>
    /// Interfejs pozwala na raportowanie postępu aktualnie wykonywanej pracy.
    /// </summary>
    public interface IRaportPostepu
    {
        /// <summary>
        /// Rozpoczyna nową pracę, która ma do wykonania podaną liczbę kroków.
        /// </summary>
        /// <param name="liczbaKrokow">Liczba kroków, które ma wykonać metoda.</param>
        void RaportPoczatekPracy(int liczbaKrokow);

        /// <summary>
        /// Zwieksza prognozowany postęp o podaną liczbę jednostek.
        /// </summary>
        /// <param name="kroki">Liczba wykonanym kroków pracy.</param>
        void RaportPostep(int kroki);

        /// <summary>
        /// Przekazuje bezpośrednia informacji o procencie zakończonej pracy.
        /// </summary>
        /// <param name="procent">Aktualny procent wypełnienia pracy.</param>
        void RaportPostepProcent(int procent);

        /// <summary>
        /// Zwraca komunikat o postępie pracy.
        /// </summary>
        /// <param name="wiadomosc">Wiadomość z informacjami o postępie pracy.</param>
        void RaportWiadomosc(string wiadomosc);

        /// <summary>
        /// Zwraca informację o zakończeniu głównej pracy.
        /// </summary>
        void RaportKoniecPracy();

        /// <summary>
        /// W trakcie długich prac, pozwala zorientować się, czy metoda została anulowana.
        /// </summary>
        /// <returns>True, jeżeli praca miała być zaniechana.</returns>
        bool CzyAnulowano();

        /// <summary>
        /// Sygnalizuje, czy ustawiono informację o anulowaniu.
        /// </summary>
        bool AnulowaniePrzetworzone { get; set; }

    }
}
