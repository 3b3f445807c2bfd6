/*
 * Holds the shape of a response as plain objects: a D1001File has one header Message and a list of
 * D1001FileGroup, and each group has its own header Message and a list of detail Messages. Every
 * level is built empty by its constructor, so a caller can add groups and details and set fields
 * without null checks. Nothing here reads, parses or writes these objects; they only carry
 * strings.
 */
using System.Collections.Generic;

namespace XmlConverter1001
{
    public class Response1001
    {
        public class D1001File
        {
            public Message FileHeader { get; set; }
            public List<D1001FileGroup> FileGroups { get; set; }

            /// <summary>
            /// Both members are created here, so FileHeader and FileGroups start non-null, and a
            /// new file has zero groups until a caller adds them.
            /// </summary>
            public D1001File()
            {
                FileHeader = new Message();
                FileGroups = new List<D1001FileGroup>();
            }
        }

        public class D1001FileGroup
        {
            public Message GroupHeader { get; set; }
            public List<Message> GroupDetails { get; set; }
            /// <summary>
            /// GroupDetails starts as an empty list, so a group can exist with a header and no
            /// details.
            /// </summary>
            public D1001FileGroup()
            {
                GroupHeader = new Message();
                GroupDetails = new List<Message>();
            }
        }

        /// <summary>
        /// The same Message type serves file headers, group headers and details, so each instance
        /// carries every field even when its role uses only some of them; unset ones stay empty
        /// strings, not null.
        /// </summary>
        public class Message
        {
            /// <summary>
            /// Delimiter and Ccy are the only fields with non-empty defaults; all others start as
            /// string.Empty, so reading any unset field gives an empty string.
            /// </summary>
            public string Delimiter { get; set; } = "|";
            public string EIDOS_ERG { get; set; } = string.Empty;
            public string KWD_ORG { get; set; } = string.Empty;
            public string KATL_L { get; set; } = string.Empty;
            public string EIDIKOSL { get; set; } = string.Empty;
            public string MHTRWO { get; set; } = string.Empty;
            public string POSOL { get; set; } = string.Empty;
            public string VALEURL { get; set; } = string.Empty;
            public string RESERVED { get; set; } = string.Empty;
            public string TXT_ID { get; set; } = string.Empty;
            public string ENDEIXH { get; set; } = string.Empty;
            public string RESTARTCD { get; set; } = string.Empty;
            public string MsgId { get; set; } = string.Empty;
            public string NbOfTxs { get; set; } = string.Empty;
            public string IntrBkSttlmDt { get; set; } = string.Empty;
            public string TtlIntrBkSttlmAmt { get; set; } = string.Empty;
            public string InstrId { get; set; } = string.Empty;
            public string EndToEndId { get; set; } = string.Empty;
            public string TxId { get; set; } = string.Empty;
            public string SvcLv { get; set; } = string.Empty;
            public string LclInstrm { get; set; } = string.Empty;
            public string CTGYPURP { get; set; } = string.Empty;
            public string Ccy { get; set; } = "EUR";
            public string IntrBkSttlmAmt { get; set; } = string.Empty;
            public string ChrgBr { get; set; } = string.Empty;
            public string ChrgAm1 { get; set; } = string.Empty;
            public string ChrgAm2 { get; set; } = string.Empty;
            public string InstgAgt_BIC { get; set; } = string.Empty;
            public string Dbtr_Nm { get; set; } = string.Empty;
            public string Dbtr_Id { get; set; } = string.Empty;
            public string Dbtr_Id_Issr { get; set; } = string.Empty;
            public string DbtrAcct_IBAN { get; set; } = string.Empty;
            public string DbtrAgt_BIC { get; set; } = string.Empty;
            public string CdtrAgt_BIC { get; set; } = string.Empty;
            public string Cdtr_Nm { get; set; } = string.Empty;
            public string Cdtr_Id { get; set; } = string.Empty;
            public string Cdtr_SchmeNm_CD { get; set; } = string.Empty;
            public string CdtrAcct_IBAN { get; set; } = string.Empty;
            public string Purp { get; set; } = string.Empty;
            public string RmtInf1 { get; set; } = string.Empty;
            public string RmtInf2 { get; set; } = string.Empty;
            public string FILLER1 { get; set; } = string.Empty;
            public string ValueDate { get; set; } = string.Empty;
            public string ValueTime { get; set; } = string.Empty;
            public string FILLER2 { get; set; } = string.Empty;
        }
    }

}
