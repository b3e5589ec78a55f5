/*
 * Builds a mailto URL. Recipients are joined with ';' and go before the query. Cc, bcc, subject
 * and body become query parameters, each added only when present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace RalneRex.Collaborator.SDK {
	/// <summary>
	/// Provides mailToUrl producer. More info at "http://en.wikipedia.org/wiki/Mailto"
	/// </summary>
	public class MailToURLBuilder {
		private const String ADDRESS_SEPARATOR = ";";

		public MailToURLBuilder(string toEmail) {
			_tos.Add(toEmail);
		}

		public MailToURLBuilder(List<string> toEmails) {
			_tos.AddRange(toEmails);
		}

		public void AddCC(string email) {
			_ccs.Add(email);
		}

		public void AddCCs(List<string> emails) {
			_ccs.AddRange(emails);
		}

		public void AddBCC(string email) {
			_bccs.Add(email);
		}

		public void AddBCCs(List<string> emails) {
			_bccs.AddRange(emails);
		}

		public void SetSubject(string subject) {
			_subject = subject;
		}

		public void SetBody(string body) {
			_body = body;
		}

		public string ToUrl() {
			string requestURI = "mailto:";
			// Addresses are encoded with WebUtility.UrlEncode, which turns a space into '+', while
			// subject and body use Uri.EscapeDataString, which gives %20.
			String tosField = String.Join(ADDRESS_SEPARATOR, _tos.Select(value => WebUtility.UrlEncode(value)));
			requestURI += tosField;
			// SortedDictionary orders the parameters by key, so those present come out as bcc,
			// body, cc, subject.
			var paramsDict = new SortedDictionary<string, string>();
			if(_ccs.Count > 0) {
				String ccsField = String.Join(ADDRESS_SEPARATOR, _ccs.Select(value => WebUtility.UrlEncode(value)));
				paramsDict.Add("cc", ccsField);
			}
			if(_bccs.Count > 0) {
				String bccsField = String.Join(ADDRESS_SEPARATOR, _bccs.Select(value => WebUtility.UrlEncode(value)));
				paramsDict.Add("bcc", bccsField);
			}
			if(!string.IsNullOrWhiteSpace(_subject)) {
				paramsDict.Add("subject", Uri.EscapeDataString(_subject));
			}
			if(!string.IsNullOrWhiteSpace(_body)) {
				paramsDict.Add("body", Uri.EscapeDataString(_body));
			}
			if(paramsDict.Count > 0) {
				requestURI += "?";
				requestURI += string.Join("&", paramsDict.Select(entry => String.Format("{0}={1}", entry.Key, entry.Value)));
			}
			return requestURI;
		}

		private List<String> _tos = new List<String>();
		private List<String> _ccs = new List<String>();
		private List<String> _bccs = new List<String>();
		private string _subject;
		private string _body;
	}

}
