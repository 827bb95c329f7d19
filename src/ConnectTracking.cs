/*
 * Looks up one parcel's tracking record over HTTP and flattens it into an 11-slot string array.
 * ConnectToPochta picks a barcode by index from a Barcode, downloads the JSON response as text and
 * passes it to getdata. getdata copies the first list entry's item fields and its first history
 * event into the slots. ParsingTracking.GetData then reads one slot by DataType, whose ordinal
 * order matches the array's slot order.
 */
using System.Net;
using System.IO;
using Newtonsoft.Json.Linq;
namespace RussianPostTracking
{
    public class Barcode
    {
        public Barcode()
        {
        }
        /// <summary>
        /// The arrays are stored by reference; name[i] is meant to pair with barcode[i].
        /// </summary>
        public Barcode(string[] names, string[] barcodes)
        {
            name = names;
            barcode = barcodes;
        }
        internal string[] name = null;
        internal string[] barcode = null;
    }
    public class TrackData
    {
        internal string[] returneddata = null;
    }

    public class ParsingTracking
    {
        public enum DataType
        {
            /// <summary>
            /// Values 0–10 are indexes into TrackData.returneddata, so reordering them misaligns
            /// every lookup with the array built in getdata.
            /// </summary>
            Barcode = 0, commonStatus, mailType, originCountryName,
            sender, recipient, title, cityName, date, description,
            humanStatus
        }

        public static string GetData(TrackData trackdata, DataType datatype)
        {
            // For example, DataType.date (8) returns the first history event's date, or "" when
            // the history is empty.
            return trackdata.returneddata[(int)datatype];
        }
    }
    public class ConnectTracking
    {
        public static TrackData ConnectToPochta(Barcode brc, int NummerBarcode)
        {
            string text = "";
            // NummerBarcode must be a valid index into brc.barcode; the barcode is appended to the
            // query string unchanged.
            string barcode = brc.barcode[NummerBarcode];
            WebRequest req = WebRequest.Create("http://www.pochta.ru/tracking?p_p_id=trackingPortlet_WAR_portalportlet&p_p_lifecycle=2&p_p_state=normal&p_p_mode=view&p_p_resource_id=getList&p_p_cacheability=cacheLevelPage&p_p_col_id=column-1&p_p_col_pos=1&p_p_col_count=2&barcodeList=" + barcode + "&_=1527761194001");
            WebResponse resp = req.GetResponse();
            using (Stream srm = resp.GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(srm))
                {
                    string line = "";
                    // ReadLine strips line breaks, so the lines are joined with nothing between
                    // them, which JSON parsing tolerates.
                    while ((line = sr.ReadLine()) != null)
                    {
                        text += line;
                    }
                }
            }
            resp.Close();
            return getdata(text);
        }
        static TrackData getdata(string text)
        {
            TrackData td = new TrackData();
            // Only the first element of "list" is used, even if the response holds more.
            JObject returndata = JObject.Parse(text);
            // Slots 0–6 take item fields in DataType order; slots 7–10 are filled below.
            string[] list = new string[11]{
                        returndata["list"][0]["trackingItem"]["barcode"].ToString(),
                        returndata["list"][0]["trackingItem"]["commonStatus"].ToString(),
                        returndata["list"][0]["trackingItem"]["mailType"].ToString(),
                        returndata["list"][0]["trackingItem"]["originCountryName"].ToString(),
                        returndata["list"][0]["trackingItem"]["sender"].ToString(),
                        returndata["list"][0]["trackingItem"]["recipient"].ToString(),
                        returndata["list"][0]["trackingItem"]["title"].ToString(),
                        null, null, null, null
            };
            // A null or empty history has no values here, and the event slots 7–10 then become empty
            // strings rather than null.
            if (returndata["list"][0]["trackingItem"]["trackingHistoryItemList"].HasValues)
            {
                // Only history element [0] is read, giving cityName, date, description and
                // humanStatus for slots 7–10.
                string[] list1 = new string[4]
            {
                        returndata["list"][0]["trackingItem"]["trackingHistoryItemList"][0]["cityName"].ToString(),
                        returndata["list"][0]["trackingItem"]["trackingHistoryItemList"][0]["date"].ToString(),
                        returndata["list"][0]["trackingItem"]["trackingHistoryItemList"][0]["description"].ToString(),
                        returndata["list"][0]["trackingItem"]["trackingHistoryItemList"][0]["humanStatus"].ToString(),
            };
                list[7] = list1[0];
                list[8] = list1[1];
                list[9] = list1[2];
                list[10] = list1[3];
            }
            else
            {
                list[7] = "";
                list[8] = "";
                list[9] = "";
                list[10] = "";
            }
            td.returneddata = list;
            return td;
        }
    }
}
