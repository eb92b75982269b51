/*
 * Builds one text output from a header, one line per data row and a footer, each rendered by
 * TemplateConvertor.convertTemplate from the templates held in FileTemplateConvertorParams, and
 * joins them header first, then rows, then footer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;

namespace lib.convert
{
	public class FileTemplateConvertor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileTemplateConvertor() {}

        #region convert
        
		/// <summary>
		///  Convert template
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string convertTemplate(FileTemplateConvertorParams a_param)
		{
            StringBuilder sb_all = new StringBuilder();
            // Each row returned by an unfiltered Select() becomes one detail line ending in a
            // newline, so an empty table adds no detail text.
            if (a_param.detailTemplate != null)
                foreach (DataRow dr in a_param.dataTable.Select())
                    sb_all.Append(TemplateConvertor.convertTemplate(a_param.detailTemplate, dr) + Environment.NewLine);

            // Header and footer are rendered against this empty dictionary, so they receive no row
            // values.
            IDictionary d = new Hashtable();
            StringBuilder sb_all_header = new StringBuilder();
            if (a_param.headerTemplate != null)
                sb_all_header.Append(TemplateConvertor.convertTemplate(a_param.headerTemplate, d) + Environment.NewLine);

            StringBuilder sb_all_footer = new StringBuilder();
            if (a_param.footerTemplate != null)
                sb_all_footer.Append(TemplateConvertor.convertTemplate(a_param.footerTemplate, d) + Environment.NewLine);

            return sb_all_header.Append(sb_all).Append(sb_all_footer).ToString();
        }
		#endregion 
    }

}
