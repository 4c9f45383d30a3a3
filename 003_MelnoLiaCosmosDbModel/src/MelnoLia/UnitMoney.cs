using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Diagnostics.CodeAnalysis;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
		/// <summary>
		/// This structure implement a Value amount with unit currency, symbol and its value
		/// </summary>
		public class UnitMoney : IEquatable<UnitMoney>
		{
			public string CurrencySymbol { get; set; }
			public string CurrencyCode { get; set; }
			public decimal Value { get; set; }
			/// <summary>
			/// One shared en-US format whose separators ToString overwrites on every call, so the
			/// output never depends on the machine culture.
			/// </summary>
			private static readonly NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;

			/// <summary>
			/// A new instance is zero euro, so Euro and ZeroEuro rely on this default.
			/// </summary>
			public UnitMoney()
			{
				CurrencyCode = "EUR";
				CurrencySymbol = "€";
				Value = 0;
			}

			public UnitMoney(string currencySymbol, string currencyCode, decimal value)
			{
				CurrencySymbol = currencySymbol;
				CurrencyCode = currencyCode;
				Value = value;
			}

			public static UnitMoney NewValue(UnitMoney um, decimal newValue)
			{
				return new UnitMoney(um.CurrencySymbol, um.CurrencyCode, newValue);
			}

			public static UnitMoney NewValue(UnitMoney um)
			{
				return NewValue(um, um.Value);
			}
			public static UnitMoney Euro(decimal value)
			{
				return new UnitMoney { Value = value };
			}


			public static UnitMoney ZeroEuro()
			{
				return new UnitMoney();
			}
			public static UnitMoney Zero(UnitMoney m)
			{
				return new UnitMoney(m.CurrencySymbol, m.CurrencyCode, 0);
			}
			public static UnitMoney Zero(string currencyCode, string currencySymbol)
			{
				return new UnitMoney(currencySymbol, currencyCode, 0);
			}
			public UnitMoney Round(int precision = 2)
			{
				return new UnitMoney(CurrencySymbol, CurrencyCode, Math.Round(Value, precision));
			}
			/// <summary>
			/// With precision -1, values below 0.01 other than zero get three decimals, so 0.005
			/// shows "0,005 €" rather than rounding to "0,01 €". Any other precision pads that many
			/// zero placeholders, e.g. 3 gives the pattern "# ##0.000".
			/// </summary>
			public string ToString(int precision)
			{
				nfi.NumberDecimalSeparator = ",";
				nfi.NumberGroupSeparator = " ";
				string s;

				if (precision == -1)
				{
					if (!string.IsNullOrWhiteSpace(CurrencySymbol))
					{
						if (Value < 0.01m && Value != 0m)
						{
							s = Value.ToString("# ##0.000 " + CurrencySymbol, nfi);
						}
						else
						{
							s = Value.ToString("# ##0.00 " + CurrencySymbol, nfi);
						}
					}
					else
					{
						s = Value.ToString("# ##0.00", nfi);
					}
				}
				else
				{
					if (!string.IsNullOrWhiteSpace(CurrencySymbol))
					{
						// Formatting the integer 0 with D{precision} makes the run of zeros for
						// the pattern, e.g. D4 gives "0000".
						s = Value.ToString("# ##0." + string.Format($"{{0:D{precision}}}", 0) + " " + CurrencySymbol, nfi);
					}
					else
					{
						s = Value.ToString("# ##0." + string.Format($"{{0:D{precision}}}", 0), nfi);
					}
				}
				return s;
			}
			public override string ToString()
			{
				return ToString(-1);
			}

			/// <summary>
			/// Operatore moltiplicazione di un valore con unità monetaria per un valore con unità monetaria: VALORE1 * VALORE2
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static UnitMoney operator *(UnitMoney u1, UnitMoney u2)
			{
				if (u1 == null || u2 == null)
				{
					throw new ArgumentNullException(u1 == null ? "First value is null" : "Second value is null");
				}
				// Currencies may differ when either side is zero, since a zero amount is treated
				// as having no currency. The result always takes the first operand's currency.
				if (u1.CurrencyCode != u2.CurrencyCode && u1.Value != 0 && u2.Value != 0)
				{
					throw new ArgumentException("Mismatch UnitMoney currencies");
				}

				return new UnitMoney(u1.CurrencySymbol, u1.CurrencyCode, u1.Value * u2.Value);
			}

			/// <summary>
			/// Operatore moltiplicazione di un valore con unità monetaria per un valore decimale: VALORE1 * D ==> VALORE2
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static UnitMoney operator *(UnitMoney u1, decimal u2)
			{
				return new UnitMoney(u1.CurrencySymbol, u1.CurrencyCode, u1.Value * u2);
			}

			/// <summary>
			/// Operatore divisione di un valore con unità monetaria per un valore con unità monetaria: VALORE1 / VALORE2
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static UnitMoney operator /(UnitMoney u1, UnitMoney u2)
			{
				if (u1 == null || u2 == null)
				{
					throw new ArgumentNullException(u1 == null ? "First value is null" : "Second value is null");
				}
				if (u1.CurrencyCode != u2.CurrencyCode && u1.Value != 0 && u2.Value != 0)
				{
					throw new ArgumentException("Mismatch UnitMoney currencies");
				}
				// The currency check comes first, so a zero divisor in another currency passes it
				// and is rejected here.
				if (u2.Value == 0)
				{
					throw new ArgumentException("Second value is 0");
				}

				return new UnitMoney(u1.CurrencySymbol, u1.CurrencyCode, u1.Value / u2.Value);
			}

			/// <summary>
			/// Operatore divisione di un valore con unità monetaria per un valore decimale: VALORE1 / D ==> VALORE2
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static UnitMoney operator /(UnitMoney u1, decimal u2)
			{
				if (u2 == 0)
				{
					throw new ArgumentException("Second value is 0");
				}
				return new UnitMoney(u1.CurrencySymbol, u1.CurrencyCode, u1.Value / u2);
			}

			/// <summary>
			/// Operatore sottrazione di un valore con unità monetaria per un valore con unità monetaria: VALORE1 - VALORE2
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static UnitMoney operator -(UnitMoney u1, UnitMoney u2)
			{
				// A null operand counts as zero: null - x gives -x in x's currency, and x - null
				// returns the same instance x.
				if (u1 == null && u2 == null) {
					return null;
				}

				if (u1 == null) {
					return new UnitMoney(u2.CurrencySymbol, u2.CurrencyCode, -u2.Value);
				}

				if (u2 == null) {
					return u1;
				}

				// Only a nonzero subtrahend must match, so 0 USD can be subtracted from EUR and
				// the result stays in EUR.
				if (u1.CurrencyCode != u2.CurrencyCode && u2.Value != 0)
				{
					throw new ArgumentException("Mismatch UnitMoney currencies");
				}

				return new UnitMoney(u1.CurrencySymbol, u1.CurrencyCode, u1.Value - u2.Value);
			}

			/// <summary>
			/// Operatore sottrazione di un valore con unità monetaria per un valore decimale: VALORE1 - D ==> VALORE2
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static UnitMoney operator -(UnitMoney u1, decimal u2)
			{
				if (u1 == null)
				{
					throw new ArgumentNullException("First value is null");
				}

				return new UnitMoney(u1.CurrencySymbol, u1.CurrencyCode, u1.Value - u2);
			}

			/// <summary>
			/// Operatore addizione di un valore con unità monetaria per un valore con unità monetaria: VALORE1 + VALORE2
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static UnitMoney operator +(UnitMoney u1, UnitMoney u2)
			{
				// A null operand is ignored and the other instance is returned as is, not copied.
				// Two nulls give null.
				if ((u1 == null) && (u2 == null)) {
					return null;
				}

				if (u1 == null) {
					return u2;
				}

				if (u2 == null) {
					return u1;
				}

				// Only the second operand is checked. A zero first operand in another currency
				// still imposes its own currency on the sum.
				if (u1.CurrencyCode != u2.CurrencyCode && u2.Value != 0)
				{
					throw new ArgumentException("Mismatch UnitMoney currencies");
				}

				return new UnitMoney(u1.CurrencySymbol, u1.CurrencyCode, u1.Value + u2.Value);
			}

			/// <summary>
			/// Operatore addizione di un valore con unità monetaria per un valore decimale: VALORE1 + D ==> VALORE2
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static UnitMoney operator +(UnitMoney u1, decimal u2)
			{
				if (u1 == null)
				{
					throw new ArgumentNullException("First value is null");
				}

				return new UnitMoney(u1.CurrencySymbol, u1.CurrencyCode, u1.Value + u2);
			}

			/// <summary>
			/// Operatore minore di un valore con unità monetaria con un valore decimale: VALORE1 < D 
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static bool operator <(UnitMoney u1, decimal u2)
			{
				// A null amount is neither less than nor greater than any number.
				if (u1 == null) {
					return false;
				}

				return u1.Value < u2;
			}
			/// <summary>
			/// Operatore maggiore di un valore con unità monetaria con un valore decimale: VALORE1 > D 
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static bool operator >(UnitMoney u1, decimal u2)
			{
				if (u1 == null) {
					return false;
				}
				return u1.Value > u2;
			}

			/// <summary>
			/// Operatore minore di un valore con unità monetaria con un valore con unità monetaria: VALORE1 < VALORE2 
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static bool operator <(UnitMoney u1, UnitMoney u2)
			{
				// Null sorts below every amount: null < x is true and x < null is false, even when
				// both are null.
				if (u2 == null) {
					return false;
				}
				if (u1 == null) {
					return true;
				}

				if (u1.CurrencyCode != u2.CurrencyCode && u1.Value != 0 && u2.Value != 0)
				{
					throw new ArgumentException("Mismatch UnitMoney currencies");
				}

				return u1.Value < u2.Value;
			}
			/// <summary>
			/// Operatore maggiore di un valore con unità monetaria con un valore con unità monetaria: VALORE1 > VALORE2 
			/// </summary>
			/// <param name="u1"></param>
			/// <param name="u2"></param>
			/// <returns></returns>
			public static bool operator >(UnitMoney u1, UnitMoney u2)
			{
				// Null sorts below every amount, as in <: null > x is false and x > null is true.
				if (u1 == null) {
					return false;
				}

				if (u2 == null) {
					return true;
				}

				if (u1.CurrencyCode != u2.CurrencyCode && u1.Value != 0 && u2.Value != 0)
				{
					throw new ArgumentException("Mismatch UnitMoney currencies");
				}

				return u1.Value > u2.Value;
			}

			public static bool operator <=(UnitMoney u1, UnitMoney u2)
			{
				if (u2 == null) {
					return false;
				}
				if (u1 == null) {
					return true;
				}

				if (u1.CurrencyCode != u2.CurrencyCode && u1.Value != 0 && u2.Value != 0)
				{
					throw new ArgumentException("Mismatch UnitMoney currencies");
				}

				return u1.Value <= u2.Value;
			}
			public static bool operator >=(UnitMoney u1, UnitMoney u2)
			{
				// Here a null right side makes >= true, so null >= null is true while null <= null
				// is false.
				if (u2 == null) {
					return true;
				}
				if (u1 == null) {
					return false;
				}

				if (u1.CurrencyCode != u2.CurrencyCode && u1.Value != 0 && u2.Value != 0)
				{
					throw new ArgumentException("Mismatch UnitMoney currencies");
				}

				return u1.Value >= u2.Value;
			}


			/// <summary>
			/// Unlike &lt; and &gt;, null &lt;= d is true and null &gt;= d is false.
			/// </summary>
			public static bool operator <=(UnitMoney u1, decimal u2)
			{
				if (u1 == null) {
					return true;
				}

				return u1.Value <= u2;
			}
			public static bool operator >=(UnitMoney u1, decimal u2)
			{
				if (u1 == null) {
					return false;
				}

				return u1.Value >= u2;
			}

			public static bool operator ==(UnitMoney u1, UnitMoney u2)
			{
				// If both are null, or both are same instance, return true.
				if (ReferenceEquals(u1, u2))
				{
					return true;
				}

				// If one is null, but not both, return false.
				if (((object)u1 == null) || ((object)u2== null))
				{
					return false;
				}

				return u1.Equals(u2);
			}
			public static bool operator !=(UnitMoney u1, UnitMoney u2)
			{
				return !(u1 == u2);
			}

			/// <summary>
			/// A null amount never equals a number, not even zero.
			/// </summary>
			public static bool operator ==(UnitMoney u1, decimal u2)
			{
				if (u1 == null) {
					return false;
				}

				return u1.Value == u2;
			}
			public static bool operator !=(UnitMoney u1, decimal u2)
			{
				return !(u1 == u2);
			}

			public bool Equals(UnitMoney other)
			{
				// If parameter is null, return false.
				if ((object)other == null)
				{
					return false;
				}

				// If parameter is same as this, return true.
				if (System.Object.ReferenceEquals(this, other))
				{
					return true;
				}

				// The symbol takes part in equality, so "€" and "EUR" with the same code and value
				// are not equal.
				return (CurrencySymbol == other.CurrencySymbol) && (CurrencyCode == other.CurrencyCode) && (Value == other.Value);
			}

			public override bool Equals(object obj)
			{
				if (obj == null)
				{
					return false;
				}

				// If parameter is same as this, return true.
				if (System.Object.ReferenceEquals(this, obj))
				{
					return true;
				}

				if (obj.GetType() != GetType())
				{
					return false;
				}
				return Equals((UnitMoney)obj);
			}

			public override int GetHashCode()
			{
				// The symbol is left out of the hash, which stays consistent with Equals because
				// equal values always share code and value.
				return ((CurrencyCode != null ? CurrencyCode.GetHashCode() : 0) * 397) ^ Value.GetHashCode();
			}
		}
}
