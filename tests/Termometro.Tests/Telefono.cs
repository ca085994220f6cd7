using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Termometro.Tests
{
    // Starts the app as the phone stand-in does, one process a start, and gives back all it printed
    public class Telefono
    {
        static readonly int portaMeteo = PortaLibera();
        static readonly Meteo.Server meteo = new Meteo.Server(portaMeteo);

        /// <summary>
        /// Each instance gets its own temp folder, passed to the child as PHONE_DATA.
        /// </summary>
        public readonly string Dati = Directory.CreateTempSubdirectory("telefono").FullName;
        /// <summary>
        /// Entries left empty are still passed as empty environment variables. Tests overwrite
        /// single keys before calling Usa.
        /// </summary>
        public readonly Dictionary<string, string> Stato = new Dictionary<string, string>
        {
            ["LANG"] = "en_US.UTF-8", ["LC_ALL"] = "en_US.UTF-8", ["PHONE_BATTERY"] = "", ["PHONE_LOCATION"] = "", ["PHONE_CAMERA"] = "",
            ["PHONE_BRAND"] = "", ["PHONE_MODEL"] = "", ["PHONE_SCREEN"] = "", ["PHONE_PERMISSION"] = "",
        };

        public Telefono(int? portaMeteo = null)
        {
            // A given port points both the forecast and city URLs at it, for example a port with
            // no server to simulate an outage.
            var porta = portaMeteo ?? Telefono.portaMeteo;
            Stato["TERMOMETRO_METEO_URL"] = "http://127.0.0.1:" + porta + "/weatherapi/locationforecast/2.0/classic";
            Stato["TERMOMETRO_CITTA_URL"] = "http://127.0.0.1:" + porta + "/reverse";
        }

        public static int PortaLibera()
        {
            // Port 0 makes the OS pick a free port. The listener is stopped straight away so the
            // port can be used by a server.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return porta;
        }

        public string Usa(params string[] tocchi)
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Phone.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            };
            foreach (var s in Stato) psi.Environment[s.Key] = s.Value;
            psi.Environment["PHONE_DATA"] = Dati;
            using var p = Process.Start(psi);
            // All lines go in at once. Closing stdin marks the end of the script.
            p.StandardInput.Write(string.Join("\n", tocchi) + "\n");
            p.StandardInput.Close();
            // Output is read to the end before waiting for exit, so a full pipe cannot block the
            // child.
            var uscita = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return uscita;
        }

        // Settings, skin, the second skin, back to the main page
        public const string Skin2 = "tap ButtImpostazioni\ntap ButtCambiaSkin\ntap Skin2\nback\nback";

        /// <summary>
        /// The text before the first marker is not a screen and is dropped.
        /// </summary>
        public static string[] Schermate(string uscita) => uscita.Split("== ").Skip(1).ToArray();

        public static string Ultima(string uscita) => Schermate(uscita).Last();

        /// <summary>
        /// Reads the saved preferences file that the app writes inside Dati.
        /// </summary>
        public string Preferenze => File.ReadAllText(Path.Combine(Dati, "shared_prefs", "preferences.xml"));
    }
}
