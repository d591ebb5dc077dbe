using Infra.Standardy;

namespace Infra.Formy.RaportPostepuBGW
{
    /// <summary>
    /// Delegat pozwalający na opóźnione wywołanie pracy.
    /// </summary>
    /// <param name="raporter">Interfejs do raportownia, który można wykorzystać do pokazania postępu.</param>
    /// <returns>Obiekt wynikowy, zwrócony przez metodę.</returns>
    public delegate object PracaZRaportem(IRaportPostepu raporter);
}
