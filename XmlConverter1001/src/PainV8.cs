/*
 * Describes a pain.008.001.05 direct debit document for XmlSerializer. Document holds
 * CstmrDrctDbtInitn, whose GrpHdr carries totals and whose PmtInf array holds collection
 * instructions. Each instruction names the creditor and the creditor's account and agent, and
 * lists DrctDbtTxInf entries for the debtors. The classes mirror PainV3's but are separate types
 * in their own C# namespace, so that identical class names do not clash. Optional value-type
 * elements use ...Specified flags, and coded choices pick their element through an ItemElementName
 * enum.
 */
using System;
using System.Xml.Serialization;

// ISO 20022 pain.008.001.05 (customer direct debit initiation), as XML-serialisable classes in the
// manner of xsd.exe. Only the classes and members that MassDebits_RecordCollection uses are here,
// declared in the schema's element order.
namespace PainV8
{
    internal static class Schema
    {
        /// <summary>
        /// Every type and the root use this namespace. The tests tell a pain.008 document from a
        /// pain.001 one by it.
        /// </summary>
        internal const string NS = "urn:iso:std:iso:20022:tech:xsd:pain.008.001.05";
    }

    [XmlType(Namespace = Schema.NS)]
    [XmlRoot("Document", Namespace = Schema.NS, IsNullable = false)]
    public partial class Document
    {
        /// <summary>
        /// XmlRoot writes this as the Document element in the pain.008 namespace.
        /// </summary>
        public CustomerDirectDebitInitiationV05 CstmrDrctDbtInitn { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class CustomerDirectDebitInitiationV05
    {
        public GroupHeader55 GrpHdr { get; set; }

        /// <summary>
        /// Written as repeated PmtInf siblings with no wrapper. A null array writes none.
        /// </summary>
        [XmlElement("PmtInf")]
        public PaymentInstruction15[] PmtInf { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class GroupHeader55
    {
        public string MsgId { get; set; }
        public DateTime CreDtTm { get; set; }
        public string NbOfTxs { get; set; }
        /// <summary>
        /// Written only when CtrlSumSpecified is true. Debits of 100.50 and 20.00 give 120.50 in
        /// both the header and the PmtInf.
        /// </summary>
        public decimal CtrlSum { get; set; }
        [XmlIgnore]
        public bool CtrlSumSpecified { get; set; }
        public PartyIdentification43 InitgPty { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class PartyIdentification43
    {
        /// <summary>
        /// Only the name is modelled, so every party built from this type, whether initiating
        /// party, creditor or debtor, carries just Nm.
        /// </summary>
        public string Nm { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class PaymentInstruction15
    {
        public string PmtInfId { get; set; }
        /// <summary>
        /// DD is the only member and the zero value, so an unassigned PmtMtd still writes DD.
        /// </summary>
        public PaymentMethod2Code PmtMtd { get; set; }
        public string NbOfTxs { get; set; }
        public decimal CtrlSum { get; set; }
        [XmlIgnore]
        public bool CtrlSumSpecified { get; set; }
        public PaymentTypeInformation24 PmtTpInf { get; set; }
        /// <summary>
        /// Written as a date only, yyyy-MM-dd, with the time dropped.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime ReqdColltnDt { get; set; }
        public PartyIdentification43 Cdtr { get; set; }
        public CashAccount24 CdtrAcct { get; set; }
        public BranchAndFinancialInstitutionIdentification5 CdtrAgt { get; set; }

        /// <summary>
        /// One repeated DrctDbtTxInf element per debit, with no wrapper.
        /// </summary>
        [XmlElement("DrctDbtTxInf")]
        public DirectDebitTransactionInformation18[] DrctDbtTxInf { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public enum PaymentMethod2Code
    {
        DD,
    }

    [XmlType(Namespace = Schema.NS)]
    public enum SequenceType3Code
    {
        /// <summary>
        /// RCUR is the only sequence type that can be written; the mass debit test expects it.
        /// </summary>
        RCUR,
    }

    [XmlType(Namespace = Schema.NS)]
    public enum ChargeBearerType1Code
    {
        DEBT,
        CRED,
        SHAR,
        SLEV,
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class PaymentTypeInformation24
    {
        public ServiceLevel8Choice SvcLvl { get; set; }
        public LocalInstrument2Choice LclInstrm { get; set; }
        /// <summary>
        /// SeqTp appears only when SeqTpSpecified is true, even though RCUR is the zero value.
        /// </summary>
        public SequenceType3Code SeqTp { get; set; }
        [XmlIgnore]
        public bool SeqTpSpecified { get; set; }
        public CategoryPurpose1Choice CtgyPurp { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class ServiceLevel8Choice
    {
        /// <summary>
        /// Cd or Prtry is chosen by ItemElementName, whose member names must match the element
        /// names.
        /// </summary>
        [XmlElement("Cd", typeof(string))]
        [XmlElement("Prtry", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public string Item { get; set; }
        [XmlIgnore]
        public ItemChoiceType4 ItemElementName { get; set; }
    }

    /// <summary>
    /// Only names the chosen element; IncludeInSchema false keeps it out of generated schemas.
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
    public partial class CashAccount24
    {
        public AccountIdentification4Choice Id { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class AccountIdentification4Choice
    {
        /// <summary>
        /// Only a string can be written, as an IBAN element. Another type makes serialization fail.
        /// </summary>
        [XmlElement("IBAN", typeof(string))]
        public object Item { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class BranchAndFinancialInstitutionIdentification5
    {
        public FinancialInstitutionIdentification8 FinInstnId { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class FinancialInstitutionIdentification8
    {
        /// <summary>
        /// In this model the agent is identified only by name, not by a BIC as in PainV3.
        /// </summary>
        public string Nm { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class DirectDebitTransactionInformation18
    {
        public PaymentIdentification1 PmtId { get; set; }
        /// <summary>
        /// Unlike PainV3, the amount is a direct InstdAmt element, not wrapped in a choice object.
        /// </summary>
        public ActiveOrHistoricCurrencyAndAmount InstdAmt { get; set; }
        /// <summary>
        /// Written only when ChrgBrSpecified is true. Otherwise the element is left out rather than
        /// written as DEBT.
        /// </summary>
        public ChargeBearerType1Code ChrgBr { get; set; }
        [XmlIgnore]
        public bool ChrgBrSpecified { get; set; }
        public BranchAndFinancialInstitutionIdentification5 DbtrAgt { get; set; }
        public PartyIdentification43 Dbtr { get; set; }
        public CashAccount24 DbtrAcct { get; set; }
        public RemittanceInformation10 RmtInf { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class PaymentIdentification1
    {
        public string InstrId { get; set; }
        public string EndToEndId { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class ActiveOrHistoricCurrencyAndAmount
    {
        /// <summary>
        /// Ccy becomes an attribute on InstdAmt.
        /// </summary>
        [XmlAttribute]
        public string Ccy { get; set; }
        /// <summary>
        /// Written as the element text using the decimal's own scale, so 20.00m writes 20.00.
        /// </summary>
        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = Schema.NS)]
    public partial class RemittanceInformation10
    {
        [XmlElement("Ustrd")]
        public string[] Ustrd { get; set; }
    }
}
