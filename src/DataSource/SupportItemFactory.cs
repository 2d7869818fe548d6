/*
 * Loads the FAQ shown as support items from a plist bundled with the app, and uses the server copy
 * instead when the device is online and the fetch succeeds. Each dict element becomes one
 * SupportItem, with its key text as the question and its string text, run through
 * GetFormattedAnswer, as the answer. Any exception while reading, downloading or parsing yields an
 * empty list.
 */
using Seven.Common;
using Seven.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.ApplicationModel;
using Windows.Storage;

namespace Seven.DataSource
{
    public class SupportItemFactory
    {
        #region Singleton
        static SupportItemFactory _default;

        public static SupportItemFactory Default
        {
            get { return _default ?? ( _default = new SupportItemFactory() ); }
        }
        #endregion Singleton

        #region Service
        /// <summary>
        /// supportItems is assigned only after the whole document parses and every item is built,
        /// so a failure at any step returns the empty list created here.
        /// </summary>
        public async Task<IEnumerable<SupportItem>> LoadSupportItems()
        {
            var supportItems = new List<SupportItem>();
            try
            {
                // Try get Plist from phone
                StorageFolder folder = Package.Current.InstalledLocation;
                var file = await folder.GetFileAsync( @"Assets\Data\Seven_Windows_FAQ.plist" );
                var saved = await FileIO.ReadTextAsync( file );
                                
                // Then get plist from server
                if ( HelperExtensions.IsInternetAvailable() )
                {
                    using HttpClient httpClient = new HttpClient();

                    // A network or HTTP failure, or a time-out, keeps the bundled copy.
                    var serverFile = await httpClient.GetStringAsync("https://faq-host.example/FAQ/Seven_Windows_FAQ.plist").ContinueWith(t => t.Status == TaskStatus.RanToCompletion ? t.Result : saved);

                    // If server plist differs from saved then use that and save the local file as well
                    if ( serverFile != saved )
                    {
                        // The write happens only when the fetched text differs. When the fetch
                        // failed, the fallback makes serverFile equal saved, so nothing is
                        // written.
                        FileIO.WriteTextAsync(file, serverFile);
                    }
                    saved = serverFile;
                }
                
                // Descendants finds dict elements at any depth, not only at the top level.
                XDocument query = XDocument.Parse( saved );
                // Each dict must hold a key element (the question) and a string element (the
                // answer); a dict missing either is skipped.
                supportItems = query.Descendants( "dict" ).Where( d => d.Element( "key" ) != null && d.Element( "string" ) != null ).Select( CreateSupportItem ).ToList();
            }
            catch ( Exception )
            {

            }
            return supportItems;
        }
        #endregion Service

        #region Private Method
        SupportItem CreateSupportItem( XElement query )
        {
            SupportItem item = new SupportItem();
            item.Question = query.Element( "key" ).Value;
            item.Answer = GetFormattedAnswer( query.Element( "string" ).Value );
            return item;
        }

        /// <summary>
        /// Splits on '\n', trims each line (which also removes a trailing '\r'), drops blank lines
        /// and joins the rest with a blank line between them; the final Trim strips the last pair
        /// of newlines. For example, " A \r\n\r\n B" becomes "A", two newlines, "B". An empty or
        /// all-blank value returns an empty string.
        /// </summary>
        string GetFormattedAnswer( string value )
        {
            string retVal = String.Empty;
            string[] lines = value.Split( '\n' );
            foreach ( string line in lines )
            {
                string formattedLine = line.Trim();
                if ( !String.IsNullOrWhiteSpace( formattedLine ) )
                {
                    retVal += formattedLine + Environment.NewLine + Environment.NewLine;
                }
            }
            retVal = retVal.Trim();
            return retVal;
        }
        #endregion Private Method
    }
}
