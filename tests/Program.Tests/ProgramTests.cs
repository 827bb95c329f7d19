/*
 * Tests the barcode file reader and the tracking round trip. The tracking test starts a local HTTP
 * listener and points the process-wide default web proxy at it. The listener answers each request
 * with a JSON tracking item built from the requested barcode, so every returned field can be
 * predicted. Special barcodes choose a missing or empty history.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RussianPostTracking.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void ReadsLabelsAndNumbersFromTheParcelsFile()
        {
            Interface inf = new Interface();
            string file = Path.GetTempFileName();
            // Each line holds a label and a barcode joined by '=', and both arrays keep the file's
            // order.
            File.WriteAllText(file, "Box=RA123\r\nBooks=80091\r\n");
            Barcode brc = inf.ReadFilesBarcode(file);
            Assert.Equal(new[] { "Box", "Books" }, inf.Gets(brc, Interface.DataType.Name));
            Assert.Equal(new[] { "RA123", "80091" }, inf.Gets(brc, Interface.DataType.Barcode));
            File.Delete(file);
            // A missing file gives null rather than an exception, and Main relies on that check.
            Assert.Null(inf.ReadFilesBarcode(file));
        }

        [Fact]
        public void TracksEachParcelThroughTheService()
        {
            // Binding to port 0 lets the OS pick a free port; stopping the listener frees that
            // port for HttpListener.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener service = new HttpListener();
            // The '+' host matches whatever host a proxied request names.
            service.Prefixes.Add("http://+:" + port + "/");
            service.Start();
            new Thread(delegate ()
            {
                while (true)
                {
                    HttpListenerContext ctx = service.GetContext();
                    string b = ctx.Request.QueryString["barcodeList"];
                    JObject item = new JObject { ["barcode"] = b };
                    foreach (string f in new[] { "commonStatus", "mailType", "originCountryName", "sender", "recipient", "title" })
                        item[f] = f + " " + b;
                    JObject ev = new JObject();
                    foreach (string f in new[] { "cityName", "date", "description", "humanStatus" })
                        ev[f] = f + " " + b;
                    // EMPTY gets a null history, NONE an empty array, and any other barcode a
                    // single event.
                    item["trackingHistoryItemList"] = b == "EMPTY" ? JValue.CreateNull() : b == "NONE" ? new JArray() : (JToken)new JArray(ev);
                    byte[] body = Encoding.UTF8.GetBytes(new JObject { ["list"] = new JArray(new JObject { ["trackingItem"] = item }) }.ToString());
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            // Routing default web requests through this listener makes the tracking request land
            // here.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);

            Barcode brc = new Barcode(new[] { "Box", "Cable", "Pen" }, new[] { "RA123", "EMPTY", "NONE" });
            TrackData td = ConnectTracking.ConnectToPochta(brc, 0);
            Assert.Equal("RA123", ParsingTracking.GetData(td, ParsingTracking.DataType.Barcode));
            foreach (ParsingTracking.DataType dt in Enum.GetValues(typeof(ParsingTracking.DataType)))
                if (dt != ParsingTracking.DataType.Barcode)
                    Assert.Equal(dt + " RA123", ParsingTracking.GetData(td, dt));

            td = ConnectTracking.ConnectToPochta(brc, 1);
            Assert.Equal("title EMPTY", ParsingTracking.GetData(td, ParsingTracking.DataType.title));
            // With a null history, item fields still parse but event fields come back empty.
            Assert.Equal("", ParsingTracking.GetData(td, ParsingTracking.DataType.cityName));
            Assert.Equal("", ParsingTracking.GetData(td, ParsingTracking.DataType.humanStatus));
            td = ConnectTracking.ConnectToPochta(brc, 2);
            // An empty history array also gives empty event fields.
            Assert.Equal("", ParsingTracking.GetData(td, ParsingTracking.DataType.cityName));
            service.Stop();
        }
    }
}
