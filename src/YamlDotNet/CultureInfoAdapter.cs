/*
 * A CultureInfo carrying the base culture's identifier whose GetFormat always defers to a supplied
 * provider, so code that takes a culture receives that provider's format objects.
 */
using System;
using System.Globalization;

namespace YamlDotNet
{
    internal sealed class CultureInfoAdapter : CultureInfo
    {
        private readonly IFormatProvider provider;

        public CultureInfoAdapter(CultureInfo baseCulture, IFormatProvider provider)
            : base(baseCulture.LCID)
        {
            this.provider = provider;
        }

        public override object GetFormat(Type formatType)
            => provider.GetFormat(formatType);
    }
}
