// Stand-in for the INFRA application (Infra.exe) and for InfraSOS.exe, other programs that are not
// part of this code: copied under those names, it records its file name and arguments in
// uruchomienia.txt beside itself. Its assembly version is set at build time (-p:Version=...).
using System;
using System.IO;
using System.Reflection;

static class Program
{
    static void Main(string[] args)
    {
        string plik = Assembly.GetEntryAssembly().Location;
        string wpis = Path.GetFileName(plik) + " " + string.Join(" ", args);
        File.AppendAllText(Path.Combine(Path.GetDirectoryName(plik), "uruchomienia.txt"), wpis + Environment.NewLine);
        Console.WriteLine(wpis);
    }
}
