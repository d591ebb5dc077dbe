using System;
using System.IO;
using System.Reflection;
using WelriNo;

namespace WelriNo.Konfiguracja
{
    /// <summary>
    /// Launcher settings; Clone gives a shallow copy, and since its members are strings, an int and
    /// Version values, the copy does not share mutable state.
    /// </summary>
    public class Konfiguracja : ICloneable
    {
        /// <summary>
        /// hostname do serwera - ustawienia programu uruchamianego
        /// </summary>
        public string ZdalnySerwisKomputer { get; set; }
        /// <summary>
        /// port serwisu - ustawienia programu uruchamianego
        /// </summary>
        public int ZdalnySerwisPort { get; set; }

        /// <summary>
        /// aktualna wersja aplikacji
        /// </summary>
        public Version WersjaAplikacji { get { return DajWersjeAplikacji(); } }

        /// <summary>
        /// aktualna wersja Launchera
        /// </summary>
        public Version WersjaLaunchera { get; set; }

        /// <summary>
        /// katalog z aktualizacjami na dysku lokalnym
        /// </summary>
        public string KatalogAktualizacjiLaunchera { get; set; }

        /// <summary>
        /// plik instalatora Launchera
        /// </summary>
        public string PlikInstalatorLaunchera { get; set; }

        /// <summary>
        /// katalog aplikacji na dysku lokalnym
        /// </summary>
        public string KatalogAplikacji { get; set; }
        
        /// <summary>
        /// plik domyślny uruchamiania aplikacji
        /// </summary>
        public string PlikStartowyAplikacji { get; set; }

        /// <summary>
        /// plik aplikacji uruchamiającej SOS
        /// </summary>
        public string PlikAplikacjiInfraSOS { get; set; }

        /// <summary>
        /// plik z zapisanymi informacjami o SY_SLOW i SY_KTH
        /// </summary>
        public string PlikSySlowSyKth { get; set; }


        /// <summary>
        /// Read from the start file's assembly metadata on every access, not stored.
        /// </summary>
        private Version DajWersjeAplikacji()
        {
            Version wynik = new Version(0, 0, 0, 0);
            if(!string.IsNullOrWhiteSpace(KatalogAplikacji) && !string.IsNullOrWhiteSpace(PlikStartowyAplikacji))
            {
                string sciezka = Path.Combine(KatalogAplikacji, PlikStartowyAplikacji);
                if(File.Exists(sciezka))
                {
                    // GetAssemblyName throws if the file is not a .NET assembly.
                    wynik = AssemblyName.GetAssemblyName(sciezka).Version;
                }
            }
            return wynik;
        }

        #region ICloneable Members

        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
