/*
 * Writes one issued invoice as an indented UTF-8 XML data pack for Pohoda import, in a file named
 * after its document number. CreateXmlFile drives a single forward-only XmlWriter from top to
 * bottom: the pack wrappers, a header with dates, accounting, VAT classification and partner
 * address, then item lines and a currency summary. Private helpers write their fragment into
 * whatever element is open at that moment. The instance settings and the legislation argument
 * choose which branches are written. Text values are escaped with SecurityElement.Escape before
 * WriteRaw, because WriteRaw writes text unchanged.
 */
using Velsara.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using Doklad.PCL.DAL.Models;
using Doklad.PCL.Shared.Enums;

namespace Velsara.Pohoda.XML.Doklad
{
	public class FakturaPohoda : BaseDoklad
    {
        /// <summary>
        /// Compared with the partner's CountryId in CreateAddress to decide whether a Slovak dic
        /// element is written.
        /// </summary>
        private const int CountryIdSk = 1;
        private const string Version = "2.0";

        /// <summary>
        /// Used when no item matches CheckRPDP; empty makes the header write the inland type.
        /// </summary>
        public string ClassificationVat { get; set; } = string.Empty;


        /// <summary>
        /// Starts with accounting ids "3fv"; ClassificationVat stays empty, so inland is written
        /// unless it is set later.
        /// </summary>
        public FakturaPohoda()
		{
			Accounting = "3fv";
		}

	    /// <summary>
	    /// A null accounting falls back to "3fv" and a null classificationVAT throws; a null or
	    /// empty currency still reads back as CZK.
	    /// </summary>
	    public FakturaPohoda(string accounting, string classificationVAT, string rpdpClassificationVAT, string defaultCurrencyPohoda)
	    {
		    Accounting = accounting ?? "3fv";
		    ClassificationVat = classificationVAT ?? throw new ArgumentNullException(nameof(classificationVAT));
		    RpdpClassificationVat = rpdpClassificationVAT;
		    DefaultCurrencyPohoda = defaultCurrencyPohoda;
	    }


        /// <summary>
        /// Null or empty writes withoutAccounting and leaves out dateAccounting.
        /// </summary>
        public string Accounting { get; set; }
		 
        private string defaultCurrencyPohoda = string.Empty;

        /// <summary>
        /// Invoices whose currency code differs from this value are written in foreign-currency
        /// form.
        /// </summary>
        public string DefaultCurrencyPohoda
        {
            get
            {
                if (!string.IsNullOrEmpty(defaultCurrencyPohoda))
                {
                    return defaultCurrencyPohoda;
                }
                return "CZK";
            }

            set { defaultCurrencyPohoda = value; }
        }
		 

        /// <summary>
        /// Replaces ClassificationVat for the whole invoice when CheckRPDP matches; if it is empty,
        /// inland is written.
        /// </summary>
        public string RpdpClassificationVat { get; set; }
		 
		/// <summary>
		/// A null invoice throws before any file is opened; iDokladLegistlation picks the partner
		/// VAT fields and the exchange-rate order.
		/// </summary>
		public void CreateXmlFile(IssuedInvoiceDTO invoice, string exportDirectoiry, LegislationEnum iDokladLegistlation)
		{
			if (invoice == null) { throw new Exception("Objekt Faktury nebyl inicializován"); }

			XmlWriterSettings xwSettings = new XmlWriterSettings();
			xwSettings.Indent = true;
			xwSettings.Encoding = System.Text.Encoding.UTF8;

			try
			{
                // Rejects a document number that would resolve outside the export folder, such as
                // one with .. segments or a rooted path, which Path.Combine returns as is. The
                // appended separator keeps a sibling folder with the same name prefix from passing
                // StartsWith.
                var relative = FileNameHelper.GetInvoiceFileName(invoice.DocumentNumber);
				string name = Path.Combine(exportDirectoiry, relative);
				var baseDir = Path.GetFullPath(exportDirectoiry + Path.DirectorySeparatorChar);
				if (!Path.GetFullPath(name).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
				{
					throw new InvalidOperationException("Číslo dokladu nelze použít jako název souboru: " + invoice.DocumentNumber);
				}
				// A separator inside the document number puts the file in a subfolder, so the
				// final path's parent is created.
				var dir = Path.GetDirectoryName(name);
				if (!Directory.Exists(dir))
				{
					Directory.CreateDirectory(dir);
				}

				// Elements are emitted strictly in call order, so reordering the calls below
				// reorders the XML.
				using (XmlWriter xw = XmlWriter.Create(name, xwSettings))
				{
					xw.WriteStartDocument();
					
					xw.WriteStartElement("dat", "dataPack", DatNameSpace);
					// WriteAttributeString escapes attribute values itself. Invoice id 42 gives
					// "fa42" here and "AD42" on dataPackItem.
					xw.WriteAttributeString("id",  $"fa{invoice.Id.ToString()}");
					xw.WriteAttributeString("ico",invoice.MyCompanyDocumentAddress.IdentificationNumber.ToString());
					xw.WriteAttributeString("application","iDoklad");
					xw.WriteAttributeString("version", Version);
                    xw.WriteAttributeString("note", "Faktur z iDokladu prostřednictvím automatického XML importu");
					xw.WriteAttributeString("xmlns", "inv", null, InvNameSpace);
					xw.WriteAttributeString("xmlns", "typ", null, TypNameSpace);

					xw.WriteStartElement("dat", "dataPackItem", DatNameSpace);
					xw.WriteAttributeString("id", "AD" + invoice.Id.ToString());
					xw.WriteAttributeString("version", Version);

					xw.WriteStartElement("inv", "invoice", InvNameSpace);
					xw.WriteAttributeString("version", Version);

					xw.WriteStartElement("inv", "invoiceHeader", InvNameSpace);
				
					xw.WriteStartElement("inv", "invoiceType", InvNameSpace);
					// Fixed literals need no escaping.
					xw.WriteRaw("issuedInvoice");
					xw.WriteEndElement();

					xw.WriteStartElement("inv", "number", InvNameSpace);
						xw.WriteStartElement("typ", "numberRequested", TypNameSpace);
							// WriteRaw does not escape, so Escape replaces the XML special
							// characters first; Escape returns null for null input, and the ??
							// then writes an empty element.
							xw.WriteRaw(SecurityElement.Escape(invoice.DocumentNumber) ?? string.Empty);
						xw.WriteEndElement();
					xw.WriteEndElement();

					xw.WriteStartElement("inv", "symVar", InvNameSpace);
					xw.WriteRaw(SecurityElement.Escape(invoice.VariableSymbol) ?? string.Empty);
					xw.WriteEndElement();

					xw.WriteStartElement("inv", "date", InvNameSpace);
					xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfIssue)) ?? string.Empty);
					xw.WriteEndElement();

					xw.WriteStartElement("inv", "dateTax", InvNameSpace);
					xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfTaxing)) ?? string.Empty);
					xw.WriteEndElement();

					// Reuses the issue date and is written only when accounting ids exist,
					// matching the ids branch below.
					if (!string.IsNullOrEmpty(Accounting))
					{
						xw.WriteStartElement("inv", "dateAccounting", InvNameSpace);
						xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfIssue)) ?? string.Empty);
						xw.WriteEndElement();
					}

					xw.WriteStartElement("inv", "dateDue", InvNameSpace);
					xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfMaturity)) ?? string.Empty);
					xw.WriteEndElement();

                    xw.WriteStartElement("inv", "accounting", InvNameSpace);
					if (string.IsNullOrEmpty(Accounting))
					{
						xw.WriteStartElement("typ", "accountingType", TypNameSpace);
						xw.WriteRaw("withoutAccounting");
						xw.WriteEndElement();
					}
					else
					{
						xw.WriteStartElement("typ", "ids", TypNameSpace);
						xw.WriteRaw(SecurityElement.Escape(Accounting) ?? string.Empty);
						xw.WriteEndElement();
					}
					xw.WriteEndElement();

					xw.WriteStartElement("inv", "classificationVAT", InvNameSpace);
					var classificationVat = ClassificationVat;
					// One matching item switches the whole invoice to RpdpClassificationVat; the
					// empty check then covers a missing value of either kind.
					if (CheckRPDP(invoice.IssuedInvoiceItems)) { classificationVat = RpdpClassificationVat; }
					if (string.IsNullOrEmpty(classificationVat))
					{
						xw.WriteStartElement("typ", "classificationVATType", TypNameSpace);
						xw.WriteRaw("inland");
						xw.WriteEndElement();
					}
					else
					{
						xw.WriteStartElement("typ", "ids", TypNameSpace);
						xw.WriteRaw(SecurityElement.Escape(classificationVat) ?? string.Empty);
						xw.WriteEndElement();
					}
					xw.WriteEndElement();

					xw.WriteStartElement("inv", "text", InvNameSpace);
					// A null prefix skips truncation and ends up as an empty element; a prefix
					// over 230 characters goes through Truncate with 230 and gets " ..." appended.
					var text = invoice.ItemsTextPrefix?.Length > 230 ? StringExtension.Truncate(invoice.ItemsTextPrefix, 230) + " ..." : invoice.ItemsTextPrefix;
					xw.WriteRaw(SecurityElement.Escape(text) ?? string.Empty);
					xw.WriteEndElement();

					xw.WriteStartElement("inv", "partnerIdentity", InvNameSpace);
					CreateAddress(xw, iDokladLegistlation, invoice.PurchaserDocumentAddress);
					xw.WriteEndElement();

					// Order number and order date, taken from the issue date, are written only
					// together.
					if (!string.IsNullOrEmpty(invoice.OrderNumber))
					{
						xw.WriteStartElement("inv", "numberOrder", InvNameSpace);
						xw.WriteRaw(SecurityElement.Escape(invoice.OrderNumber) ?? string.Empty);
						xw.WriteEndElement();

						xw.WriteStartElement("inv", "dateOrder", InvNameSpace);
						xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfIssue)) ?? string.Empty);
						xw.WriteEndElement();
					}

					if (!string.IsNullOrEmpty(invoice.Note))
					{
						xw.WriteStartElement("inv", "note", InvNameSpace);
						xw.WriteRaw(SecurityElement.Escape(invoice.Note) ?? string.Empty);
						xw.WriteEndElement();

						xw.WriteStartElement("inv", "intNote", InvNameSpace);
						xw.WriteRaw(SecurityElement.Escape(invoice.Note) ?? string.Empty);
						xw.WriteEndElement();
					}

					xw.WriteEndElement(); // invoiceHeader

					// An empty item list leaves out invoiceDetail. Items are sorted by ItemType,
					// and those that IsNotRoundedWithZeroValue rejects are skipped.
					if (invoice.IssuedInvoiceItems.Count > 0)
					{
						xw.WriteStartElement("inv", "invoiceDetail", InvNameSpace);

						foreach (var item in invoice.IssuedInvoiceItems
						             .OrderBy(ii => ii.ItemType))
						{
							if (IsNotRoundedWithZeroValue(item))
							{
								CreateInvoiceItemSection(invoice, xw, item);
							}
						}

						xw.WriteEndElement();
					}

					xw.WriteStartElement("inv", "invoiceSummary", InvNameSpace);
				   
					// Foreign currency writes roundingVAT, the currency code and, only with
					// HasExchangeRate, rate and amount; home currency writes priceRound instead.
					if (IsInForeignCurrency(invoice))
					{
						xw.WriteStartElement("inv", "roundingVAT", InvNameSpace);
						xw.WriteRaw("noneEveryRate");
						xw.WriteEndElement();

						xw.WriteStartElement("inv", "foreignCurrency", InvNameSpace);

						xw.WriteStartElement("typ", "currency", TypNameSpace);
							xw.WriteStartElement("typ", "ids", TypNameSpace);
							xw.WriteRaw(SecurityElement.Escape(invoice.Currency.Code) ?? string.Empty);
							xw.WriteEndElement();
						xw.WriteEndElement();

						if (invoice.HasExchangeRate)
						{
							xw.WriteStartElement("typ", "rate", TypNameSpace);
							xw.WriteRaw(SecurityElement.Escape(GetExchangeRate(invoice, iDokladLegistlation)) ?? string.Empty);
							xw.WriteEndElement();

							xw.WriteStartElement("typ", "amount", TypNameSpace);
							xw.WriteRaw(SecurityElement.Escape(GetExchangeRateAmount(invoice, iDokladLegistlation)) ?? string.Empty);
							xw.WriteEndElement();
						}

						xw.WriteEndElement();
					}
					else
					{
						xw.WriteStartElement("inv", "homeCurrency", InvNameSpace);
						xw.WriteStartElement("typ", "round", TypNameSpace);
						xw.WriteStartElement("typ", "priceRound", TypNameSpace);

						// Uses the home-currency total with VAT of the first ItemType 1 item, or
						// "0.0000" when none exists.
						var item = invoice.IssuedInvoiceItems.FirstOrDefault(p => p.ItemType == 1);
						if (item != null)
						{
							xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.PriceTotalWithVatHc)) ?? string.Empty);
						}
						else
						{
							xw.WriteRaw(SecurityElement.Escape(ToDecimaString(0.0000M)) ?? string.Empty);
						}

						xw.WriteEndElement();
						xw.WriteEndElement();
						xw.WriteEndElement();
					}
				   
					xw.WriteStartElement("inv", "roundingDocument", InvNameSpace);
					xw.WriteRaw("none");
					xw.WriteEndElement();
				   
					// Closes invoiceSummary; WriteEndDocument then closes invoice, dataPackItem
					// and dataPack, which are still open.
					xw.WriteEndElement();
									
					xw.WriteEndDocument();

					xw.Flush();
					xw.Close();
                    return;
				}
			}
			catch (Exception ex)
			{
				// Traces the message, then rethrows the original exception with its stack trace.
				System.Diagnostics.Trace.WriteLine(ex.Message);
				throw;
			}
		}

        /// <summary>
        /// SK writes ExchangeRateAmount as the rate; other legislations write ExchangeRate.
        /// </summary>
        private string GetExchangeRate(IssuedInvoiceDTO invoice, LegislationEnum legistlation)
        {
            return ToDecimaString(
                legistlation == LegislationEnum.SK
                    ? invoice.ExchangeRateAmount
                    : invoice.ExchangeRate);
        }

        /// <summary>
        /// Swaps the fields the opposite way and truncates toward zero. With ExchangeRate 25.5 and
        /// ExchangeRateAmount 1, non-SK gives rate 25.5 and amount 1; SK gives rate 1 and amount
        /// 25.
        /// </summary>
        private string GetExchangeRateAmount(IssuedInvoiceDTO invoice, LegislationEnum legistlation)
        {
            return ToDecimaString(
                (int)(legistlation == LegislationEnum.SK
                    ? invoice.ExchangeRate
                    : invoice.ExchangeRateAmount));
        }


        /// <summary>
        /// Case-sensitive ordinal comparison; both the summary and each item call it, so they
        /// always pick the same currency element.
        /// </summary>
        private bool IsInForeignCurrency(IssuedInvoiceDTO invoice)
        {
            return invoice.Currency.Code != DefaultCurrencyPohoda;
        }

        /// <summary>
        /// Items with any ItemType other than 1 pass; ItemType 1 items pass only with non-zero
        /// PriceTotalWithVat.
        /// </summary>
        private bool IsNotRoundedWithZeroValue(IssuedInvoiceItemDTO item)
        {
            if (item.ItemType != 1)
            {
                return true;
            }

            return item.PriceTotalWithVat != 0;
        }



        /// <summary>
        /// Writes one invoiceItem into the open invoiceDetail, with the name passed through
        /// Truncate with 90 and the price under the same currency element as the summary.
        /// </summary>
        private void CreateInvoiceItemSection(IssuedInvoiceDTO invoice, XmlWriter xw, IssuedInvoiceItemDTO item)
        {
            xw.WriteStartElement("inv", "invoiceItem", InvNameSpace);

            xw.WriteStartElement("inv", "text", InvNameSpace);
            xw.WriteRaw(SecurityElement.Escape(StringExtension.Truncate(item.Name, 90)) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("inv", "quantity", InvNameSpace);
            xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.Amount)) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("inv", "unit", InvNameSpace);
            xw.WriteRaw(SecurityElement.Escape(item.Unit) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("inv", "rateVAT", InvNameSpace);
            // VatRateType 1, 2 and 3 map to high, none and third; every other value, including 0,
            // writes low.
            switch (item.VatRateType)
            {
                case 1:
                    xw.WriteRaw("high");
                    break;
                case 2:
                    xw.WriteRaw("none");
                    break;
                case 3:
                    xw.WriteRaw("third");
                    break;
                default:
                    xw.WriteRaw("low");
                    break;
            }

            xw.WriteEndElement();

            xw.WriteStartElement("inv", "payVAT", InvNameSpace);
            var priceType = false;
            // PriceType 0 writes payVAT true and takes the unit price with VAT; any other value
            // writes false and the price without VAT.
            switch (item.PriceType)
            {
                case 0:
                    priceType = true;
                    xw.WriteRaw("true");
                    break;
                default:
                    xw.WriteRaw("false");
                    break;
            }
            xw.WriteEndElement();

            if (IsInForeignCurrency(invoice))
            {
                xw.WriteStartElement("inv", "foreignCurrency", InvNameSpace);
            }
            else
            {
                xw.WriteStartElement("inv", "homeCurrency", InvNameSpace);
            }

            xw.WriteStartElement("typ", "unitPrice", TypNameSpace);
            if (priceType)
            {
                xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.PriceUnitWithVat)) ?? string.Empty);
            }
            else
            {
                xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.PriceUnitWithoutVat)) ?? string.Empty);
            }
            xw.WriteEndElement();



            // Closes the currency element; the next call closes invoiceItem.
            xw.WriteEndElement();

            xw.WriteEndElement();
        }

        /// <summary>
        /// True when at least one item has ItemType 0 together with PriceType 2; an empty list
        /// gives false.
        /// </summary>
        private bool CheckRPDP(List<IssuedInvoiceItemDTO> dataServiceCollection)
        {
            if (dataServiceCollection.Count > 0)
            {
                return dataServiceCollection.Where(pfv => pfv.ItemType == 0 && pfv.PriceType == 2).Count() > 0;
            }
            else
            {
                return false;
            }
        }




        /// <summary>
        /// Writes into the open partnerIdentity element; missing names still leave the single
        /// joining space.
        /// </summary>
        private void CreateAddress(XmlWriter xw, LegislationEnum legislation, DocumentAddressApiModelDTO address)
        {
            xw.WriteStartElement("typ", "address", TypNameSpace);

            xw.WriteStartElement("typ", "company", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.NickName) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "name", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.Firstname + " " + address.Surname) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "city", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.City) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "street", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.Street) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "zip", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.PostalCode) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "ico", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.IdentificationNumber) ?? string.Empty);
            xw.WriteEndElement();

            // SK writes dic from VatIdentificationNumberSk only when CountryId equals CountryIdSk,
            // and always writes icDph; other legislations write VatIdentificationNumber as dic.
            if (legislation == LegislationEnum.SK)
            {
                if (address.CountryId == CountryIdSk)
                {
                    xw.WriteStartElement("typ", "dic", TypNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(address.VatIdentificationNumberSk) ?? string.Empty);
                    xw.WriteEndElement();
                }

                xw.WriteStartElement("typ", "icDph", TypNameSpace);
                xw.WriteRaw(SecurityElement.Escape(address.VatIdentificationNumber) ?? string.Empty);
                xw.WriteEndElement();
            }
            else
            {
                xw.WriteStartElement("typ", "dic", TypNameSpace);
                xw.WriteRaw(SecurityElement.Escape(address.VatIdentificationNumber) ?? string.Empty);
                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }

        #region Helper functions

        /// <summary>
        /// decimal.ToString follows the current culture, so a comma separator turns into a dot:
        /// 12,5 becomes "12.5", and stored trailing zeros stay.
        /// </summary>
        private string ToDecimaString(decimal value)
        {
            return value.ToString().Replace(",", ".");
        }

        /// <summary>
        /// Four-digit year, month and day joined by dashes.
        /// </summary>
        private string FormatDate(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd");
        }

        #endregion
    }
}
