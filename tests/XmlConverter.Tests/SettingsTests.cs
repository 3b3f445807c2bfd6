/*
 * Saves a CommonInputData through XmlSerializer, reads it back through an XmlReader with DTDs
 * prohibited and no resolver, and checks that each field LoadUserData copies survives the round
 * trip.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Xunit;
using XmlConverter1001;

namespace XmlConverter.Tests
{
    /// <summary>
    /// The settings file that MainWindow.PersistUserData writes and LoadUserData reads.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void Saved_settings_read_back_keep_every_field_that_LoadUserData_copies()
        {
            // Both booleans are set to true because false is their default, and a default value
            // would pass even if the field were never written.
            var saved = new CommonInputData
            {
                DebitorAddressLine = "ΟΔΟΣ 1, 10431, ΑΘΗΝΑ, GR",
                DebitorCountry = "GR",
                DebitorIBAN = "GR1601101250000000012300695",
                DebitorName = "ΕΤΑΙΡΕΙΑ ΑΕ",
                DebitorOrgCode = "123",
                UseDefaultFilePath = true,
                FileCategory = "2",
                IgnoreObmeLorsFormat = true,
            };
            var file = Path.Combine(TestFiles.NewFolder(), "UserSettings.xml");
            var xmlSerializer = new XmlSerializer(typeof(CommonInputData));
            // Passing false overwrites any existing file instead of appending to it.
            using (var streamWriter = new StreamWriter(file, false))
            {
                xmlSerializer.Serialize(streamWriter, saved);
            }

            CommonInputData read;
            // These reader settings refuse DTDs and leave external references unresolved, so the
            // test reads through the same kind of locked-down reader.
            using (var streamReader = new StreamReader(file))
            using (var xmlReader = XmlReader.Create(streamReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                read = (CommonInputData)xmlSerializer.Deserialize(xmlReader);
            }

            Assert.Equal(saved.DebitorAddressLine, read.DebitorAddressLine);
            Assert.Equal(saved.DebitorCountry, read.DebitorCountry);
            Assert.Equal(saved.DebitorIBAN, read.DebitorIBAN);
            Assert.Equal(saved.DebitorName, read.DebitorName);
            Assert.Equal(saved.DebitorOrgCode, read.DebitorOrgCode);
            Assert.True(read.UseDefaultFilePath);
            Assert.Equal(saved.FileCategory, read.FileCategory);
            Assert.True(read.IgnoreObmeLorsFormat);
        }
    }
}
