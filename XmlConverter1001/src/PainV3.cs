/*
 * Describes a pain.001.001.03 credit transfer document so that XmlSerializer can write it.
 * Document holds one CstmrCdtTrfInitn. Its GrpHdr carries the message totals, and its PmtInf array
 * holds payment instructions, each with its own debtor, account, agent and list of CdtTrfTxInf
 * transactions. Optional value-type elements use the XmlSerializer pattern of a paired
 * ...Specified flag. Choice elements either allow a single element type for an object Item or name
 * the written element through an ItemElementName enum. The classes hold no logic: the record
 * collections fill them and the serializer writes them.
 */
using System;
using System.Xml.Serialization;

// ISO 20022 pain.001.001.03 (customer credit transfer initiation), as XML-serialisable classes in
// the manner of xsd.exe. Only the classes and members that the record collections use are here,
// declared in the schema's element order.
namespace PainV3
{
    internal static class Schema
    {
        /// <summary>
        /// The root and every type use this one namespace, so all elements of the written document
        /// land in it. Changing it changes the qualified name of every element that readers look
        /// up.
        /// </summary>
        internal const string NS = "urn:iso:std:iso:20022:tech:xsd:pain.001.001.03";
    }

    [XmlType(Namespace = Schema.NS)]
    [XmlRoot("Document", Namespace = Schema.NS, IsNullable = false)]
    public partial class Document
    {
        /// <summary>
        /// XmlRoot makes this the Document element in the pain.001 namespace, which the tests check
        /// as the root name.
        /// </summary>
        public CustomerCreditTransferInitiationV03 CstmrCdtTrfInitn { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class CustomerCreditTransferInitiationV03
    {
        public GroupHeader32 GrpHdr { get; set; }

        /// <summary>
        /// With no wrapper element, each array entry is written as its own PmtInf sibling after
        /// GrpHdr. A null or empty array writes no PmtInf at all.
        /// </summary>
        [XmlElement("PmtInf")]
        public PaymentInstructionInformation3[] PmtInf { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class GroupHeader32
    {
        public string MsgId { get; set; }
        /// <summary>
        /// Written as an xs:dateTime with its time part, plus a zone marker that depends on the
        /// DateTime's Kind.
        /// </summary>
        public DateTime CreDtTm { get; set; }
        /// <summary>
        /// Kept as text rather than a number. The tests read it back as, for example, "4" for a
        /// file with four transactions.
        /// </summary>
        public string NbOfTxs { get; set; }
        /// <summary>
        /// Written only when CtrlSumSpecified is true; the XmlIgnore flag itself never appears. Two
        /// transactions of 123.45 and 1000.00 give 1123.45 here and in their PmtInf.
        /// </summary>
        public decimal CtrlSum { get; set; }
        [XmlIgnore]
        public bool CtrlSumSpecified { get; set; }
        public PartyIdentification32 InitgPty { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class PaymentInstructionInformation3
    {
        public string PmtInfId { get; set; }
        /// <summary>
        /// TRF is the only member and the enum's zero value, so a new instruction writes TRF
        /// without being assigned.
        /// </summary>
        public PaymentMethod3Code PmtMtd { get; set; }
        public string NbOfTxs { get; set; }
        public decimal CtrlSum { get; set; }
        [XmlIgnore]
        public bool CtrlSumSpecified { get; set; }
        public PaymentTypeInformation19 PmtTpInf { get; set; }
        /// <summary>
        /// DataType "date" makes the serializer write only the calendar day, in yyyy-MM-dd form,
        /// and drop the time of day.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime ReqdExctnDt { get; set; }
        public PartyIdentification32 Dbtr { get; set; }
        public CashAccount16 DbtrAcct { get; set; }
        public BranchAndFinancialInstitutionIdentification4 DbtrAgt { get; set; }
        public PartyIdentification32 UltmtDbtr { get; set; }
        /// <summary>
        /// A non-nullable enum would always be written, and unset it would be DEBT. ChrgBrSpecified
        /// decides whether the element appears at all.
        /// </summary>
        public ChargeBearerType1Code ChrgBr { get; set; }
        [XmlIgnore]
        public bool ChrgBrSpecified { get; set; }

        [XmlElement("CdtTrfTxInf")]
        public CreditTransferTransactionInformation10[] CdtTrfTxInf { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public enum PaymentMethod3Code
    {
        TRF,
    }

    [XmlType(Namespace = Schema.NS)]
    public enum ChargeBearerType1Code
    {
        /// <summary>
        /// Member names are written verbatim as element text, so renaming one changes the XML
        /// value.
        /// </summary>
        DEBT,
        CRED,
        SHAR,
        SLEV,
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class PaymentTypeInformation19
    {
        public ServiceLevel8Choice SvcLvl { get; set; }
        public LocalInstrument2Choice LclInstrm { get; set; }
        public CategoryPurpose1Choice CtgyPurp { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class ServiceLevel8Choice
    {
        /// <summary>
        /// The two XmlElement attributes let Item be written as Cd or as Prtry. XmlChoiceIdentifier
        /// makes the serializer choose between them from ItemElementName, so the enum member names
        /// must match these element names exactly.
        /// </summary>
        [XmlElement("Cd", typeof(string))]
        [XmlElement("Prtry", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        /// <summary>
        /// Defaults to Cd, the zero member, so a string set only on Item is written as a Cd
        /// element.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceType4 ItemElementName { get; set; }
    }

    /// <summary>
    /// IncludeInSchema false keeps this helper enum out of generated schemas. It only names the
    /// chosen element.
    /// </summary>
    [XmlType(Namespace = Schema.NS, IncludeInSchema = false)]
    public enum ItemChoiceType4
    {
        Cd,
        Prtry,
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class LocalInstrument2Choice
    {
        /// <summary>
        /// The same Cd or Prtry choice as ServiceLevel8Choice. The tests read values such as ECR or
        /// IMP from it.
        /// </summary>
        [XmlElement("Cd", typeof(string))]
        [XmlElement("Prtry", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        [XmlIgnore]
        public ItemChoiceType5 ItemElementName { get; set; }
    }

    [XmlType(Namespace = Schema.NS, IncludeInSchema = false)]
    public enum ItemChoiceType5
    {
        Cd,
        Prtry,
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class CategoryPurpose1Choice
    {
        /// <summary>
        /// The same choice pattern. The tests expect category purposes such as SUPP, SALA or a
        /// given PurposeCode here.
        /// </summary>
        [XmlElement("Cd", typeof(string))]
        [XmlElement("Prtry", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        [XmlIgnore]
        public ItemChoiceType6 ItemElementName { get; set; }
    }

    [XmlType(Namespace = Schema.NS, IncludeInSchema = false)]
    public enum ItemChoiceType6
    {
        Cd,
        Prtry,
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class Purpose2Choice
    {
        /// <summary>
        /// The same choice pattern, used per transaction. The tests read SALA or SUPP from Purp.
        /// </summary>
        [XmlElement("Cd", typeof(string))]
        [XmlElement("Prtry", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        [XmlIgnore]
        public ItemChoiceType8 ItemElementName { get; set; }
    }

    [XmlType(Namespace = Schema.NS, IncludeInSchema = false)]
    public enum ItemChoiceType8
    {
        Cd,
        Prtry,
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class PartyIdentification32
    {
        public string Nm { get; set; }
        public PostalAddress6 PstlAdr { get; set; }
        public Party6Choice Id { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class PostalAddress6
    {
        public string Ctry { get; set; }

        /// <summary>
        /// Each address line becomes its own repeated AdrLine element.
        /// </summary>
        [XmlElement("AdrLine")]
        public string[] AdrLine { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class Party6Choice
    {
        /// <summary>
        /// Item is typed object, but only an OrganisationIdentification4 can be written, as OrgId.
        /// Assigning any other type makes serialization fail.
        /// </summary>
        [XmlElement("OrgId", typeof(OrganisationIdentification4))]
        public object Item { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class OrganisationIdentification4
    {
        /// <summary>
        /// Repeated Othr elements with no wrapper.
        /// </summary>
        [XmlElement("Othr")]
        public GenericOrganisationIdentification1[] Othr { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class GenericOrganisationIdentification1
    {
        public string Id { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class CashAccount16
    {
        public AccountIdentification4Choice Id { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class AccountIdentification4Choice
    {
        /// <summary>
        /// Only a string can be written here, as an IBAN element. The tests read the account back
        /// as that IBAN text.
        /// </summary>
        [XmlElement("IBAN", typeof(string))]
        public object Item { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class BranchAndFinancialInstitutionIdentification4
    {
        public FinancialInstitutionIdentification7 FinInstnId { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class FinancialInstitutionIdentification7
    {
        public string BIC { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class CreditTransferTransactionInformation10
    {
        public PaymentIdentification1 PmtId { get; set; }
        public AmountType3Choice Amt { get; set; }
        public ChargeBearerType1Code ChrgBr { get; set; }
        [XmlIgnore]
        public bool ChrgBrSpecified { get; set; }
        /// <summary>
        /// CdtrAgt is written ahead of Cdtr and CdtrAcct because properties are written in
        /// declaration order.
        /// </summary>
        public BranchAndFinancialInstitutionIdentification4 CdtrAgt { get; set; }
        public PartyIdentification32 Cdtr { get; set; }
        public CashAccount16 CdtrAcct { get; set; }
        public Purpose2Choice Purp { get; set; }
        public RemittanceInformation5 RmtInf { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class PaymentIdentification1
    {
        public string InstrId { get; set; }
        public string EndToEndId { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class AmountType3Choice
    {
        /// <summary>
        /// Only an ActiveOrHistoricCurrencyAndAmount can be written, as InstdAmt. Another type
        /// makes serialization fail.
        /// </summary>
        [XmlElement("InstdAmt", typeof(ActiveOrHistoricCurrencyAndAmount))]
        public object Item { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class ActiveOrHistoricCurrencyAndAmount
    {
        /// <summary>
        /// Becomes an attribute on InstdAmt, for example EUR or USD in the international transfer
        /// test.
        /// </summary>
        [XmlAttribute]
        public string Ccy { get; set; }
        /// <summary>
        /// The decimal becomes the element text with as many fraction digits as its scale, so
        /// 100.50m writes 100.50 while 100.5m would write 100.5.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class RemittanceInformation5
    {
        /// <summary>
        /// Each unstructured remittance line becomes a repeated Ustrd element.
        /// </summary>
        [XmlElement("Ustrd")]
        public string[] Ustrd { get; set; }
    }
}
