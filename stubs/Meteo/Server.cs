// Stand-in for the two web services Termometro asks: met.no's locationforecast "classic" XML and Nominatim's
// reverse geocoding in XML. It listens on 127.0.0.1 and answers from the places in luoghi.csv, taking the place
// nearest to the position asked; any other path gets 404.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Meteo
{
    public sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string[][] luoghi;

        public Server(int port)
        {
            luoghi = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "luoghi.csv")).Skip(1)
                .Where(l => l.Trim() != "").Select(l => l.Split(',')).ToArray();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            using (new Server(int.Parse(args[0])))
            {
                Console.WriteLine("Meteo listening on http://127.0.0.1:" + args[0] + "/");
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

        static double Number(string s) => double.Parse(s, CultureInfo.InvariantCulture);

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                var request = context.Request;
                string body = null;
                int status = 200;
                try
                {
                    // No User-Agent header is required here, while met.no refuses requests without
                    // one.
                    double lat = Number(request.QueryString["lat"]), lon = Number(request.QueryString["lon"]);
                    // The real services answer for the exact point; here the place with the
                    // smallest squared difference in degrees wins, so any position gets the
                    // nearest row of luoghi.csv.
                    var luogo = luoghi.OrderBy(l => Math.Pow(Number(l[1]) - lat, 2) + Math.Pow(Number(l[2]) - lon, 2)).First();
                    if (request.Url.AbsolutePath.EndsWith("/locationforecast/2.0/classic")) body = Forecast(luogo, request.QueryString["lat"], request.QueryString["lon"]);
                    else if (request.Url.AbsolutePath.EndsWith("/reverse")) body = Reverse(luogo, request.QueryString["lat"], request.QueryString["lon"]);
                    else status = 404;
                }
                catch (Exception) { status = 400; }
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(body ?? "");
                context.Response.ContentType = "application/xml; charset=utf-8";
                try
                {
                    await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception) { context.Response.Abort(); }
            }
        }

        // The first two forecast times, as met.no gives them: the instant values, then the symbol of the next hour
        static string Forecast(string[] l, string lat, string lon)
        {
            var ora = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:00:00Z");
            var dopo = DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:00:00Z");
            XElement Luogo(params object[] dati) => new XElement("location", new XAttribute("altitude", l[3]), new XAttribute("latitude", lat), new XAttribute("longitude", lon), dati);
            return new XDocument(new XElement("weatherdata", new XElement("product", new XAttribute("class", "pointData"),
                new XElement("time", new XAttribute("datatype", "forecast"), new XAttribute("from", ora), new XAttribute("to", ora),
                    Luogo(new XElement("temperature", new XAttribute("id", "TTT"), new XAttribute("unit", "celsius"), new XAttribute("value", l[4])),
                        new XElement("windSpeed", new XAttribute("id", "ff"), new XAttribute("mps", l[5])),
                        new XElement("humidity", new XAttribute("value", l[6]), new XAttribute("unit", "percent")),
                        new XElement("pressure", new XAttribute("id", "pr"), new XAttribute("unit", "hPa"), new XAttribute("value", l[7])),
                        new XElement("cloudiness", new XAttribute("id", "NN"), new XAttribute("percent", l[8])))),
                new XElement("time", new XAttribute("datatype", "forecast"), new XAttribute("from", ora), new XAttribute("to", dopo),
                    Luogo(new XElement("symbol", new XAttribute("id", l[9]))))))).ToString();
        }

        /// <summary>
        /// Only the place name is returned, as result text and city, with the row's own
        /// coordinates; Nominatim also gives place and OSM ids and the full address.
        /// </summary>
        static string Reverse(string[] l, string lat, string lon) =>
            new XDocument(new XElement("reversegeocode",
                new XElement("result", new XAttribute("lat", l[1]), new XAttribute("lon", l[2]), l[0]),
                new XElement("addressparts", new XElement("city", l[0])))).ToString();

        public void Dispose() => listener.Close();
    }
}
