using System;

namespace lib.info
{
    /// <summary>
    /// send-doc template (template/doc/&lt;site&gt;_&lt;type&gt;_SendDoc_&lt;lang&gt;.xml); each value is a TemplateConvertor template
    /// </summary>
    [Serializable]
    public class DocTemplate
    {
        public string to;
        public string cc;
        public string bcc;
        public string from;
        public string subject;
        public string content;
    }
}
