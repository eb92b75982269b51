/*
 * Holder types for namespaces that files only import: a namespace must hold a type to be imported.
 */
namespace lib.log { internal class NamespaceHolder { } }
namespace lib.structure { internal class NamespaceHolder { } }
namespace lib.lang { internal class NamespaceHolder { } }
namespace lib.rule { internal class NamespaceHolder { } }
namespace lib.client { internal class NamespaceHolder { } }
namespace lib.dataset { internal class NamespaceHolder { } }
namespace lib.error { internal class NamespaceHolder { } }
namespace lib.common { internal class NamespaceHolder { } }
