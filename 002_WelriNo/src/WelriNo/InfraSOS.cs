/*
 * Makes sure the InfraSOS program exists in the application directory and then starts it. Uruchom
 * builds the path from the current configuration and, when the file is absent, downloads it from
 * UrlProgramuOnline through PobierzProgramInfraSOS before launching it. The download is streamed
 * into a ".tmp" sibling and is renamed to the final name only after the byte count matches, so the
 * existence check in Uruchom only ever sees a completed file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Infra.Standardy;

namespace WelriNo
{
    internal class InfraSOS
    {
        public const string UrlProgramuOnline = "http://downloads.example/InfraSOS.exe";

        internal void Uruchom(string sySlow, string syKth, IRaportPostepu postep)
        {
            Konfiguracja.Konfiguracja konfig = Konfiguracja.MenedzerKonfiguracji.DajAktualneUstawienia();

            FileInfo plik = new FileInfo(Path.Combine(konfig.KatalogAplikacji, konfig.PlikAplikacjiInfraSOS));
            if(!File.Exists(plik.FullName))
            {
                // Errors from creating the directory are swallowed here; the existence check that
                // follows decides whether to download or to throw.
                if(!plik.Directory.Exists)
                {
                    try
                    {
                        Directory.CreateDirectory(plik.DirectoryName);
                    }
                    catch { }
                }

                if(plik.Directory.Exists)
                {
                    postep.RaportWiadomosc("Pobieranie programu InfraSOS");
                    PobierzProgramInfraSOS(plik.FullName, postep);
                }
                else
                {
                    throw new InvalidOperationException("Nie można uruchomić programu InfraSOS - brak folderu: " + plik.DirectoryName);
                }
            }

            // This is checked again so the program starts only when the file is present, whether
            // it was already there or was just downloaded.
            if(File.Exists(plik.FullName))
            {
                postep.RaportWiadomosc("Uruchamianie programu InfraSOS");
                ProcessStartInfo info = new ProcessStartInfo(plik.FullName);
                info.UseShellExecute = false;
                // Both values are passed as two space-separated arguments only when both are
                // non-empty; otherwise the program starts with no arguments.
                if(!string.IsNullOrEmpty(sySlow) && !string.IsNullOrEmpty(syKth))
                {
                    info.Arguments = sySlow + " " + syKth;
                }
                Process.Start(info);
            }
        }

        private void PobierzProgramInfraSOS(string sciezkaPliku, IRaportPostepu postep)
        {
            byte[] bufor = new byte[4096];
            // pobieranie do pliku tymczasowego, żeby przerwane nie zostawiło niepełnego programu pod właściwą nazwą
            string sciezkaTymczasowa = sciezkaPliku + ".tmp";

            WebRequest request = WebRequest.Create(UrlProgramuOnline);
            WebResponse response = request.GetResponse();
            using(Stream stmBody = response.GetResponseStream())
            {
                using(FileStream fileStreamSW = new FileStream(sciezkaTymczasowa, FileMode.Create, FileAccess.Write))
                {
                    if(postep != null)
                    {
                        postep.RaportPoczatekPracy(100);
                    }

                    // ContentLength is -1 when the server sends no length. In that case no
                    // percentage is reported and the completeness check below is skipped.
                    long calosc = response.ContentLength;
                    long pobrano = 0;

                    int przeczytano = stmBody.Read(bufor, 0, bufor.Length);
                    while(przeczytano > 0)
                    {
                        fileStreamSW.Write(bufor, 0, przeczytano);

                        pobrano += przeczytano;
                        if(postep != null && calosc > 0)
                        {
                            // For example, 2048 of 8192 bytes gives (2048*100)/8192 = 25.
                            // Multiplying before dividing keeps the integer division from
                            // returning 0 for every partial download.
                            postep.RaportPostepProcent((int)((pobrano * 100) / calosc));
                        }

                        przeczytano = stmBody.Read(bufor, 0, bufor.Length);
                    }

                    // A body shorter than the announced length throws here. The temporary file is
                    // left behind, and no program is placed under the real name.
                    if(calosc >= 0 && pobrano != calosc)
                    {
                        throw new IOException("Pobieranie programu InfraSOS zostało przerwane");
                    }

                    if(postep != null)
                    {
                        postep.RaportKoniecPracy();
                    }
                }
            }
            // The rename runs only after the using blocks have closed both streams. The target
            // cannot already exist, because Uruchom calls this method only when the file is
            // absent.
            File.Move(sciezkaTymczasowa, sciezkaPliku);
        }

    }

}
