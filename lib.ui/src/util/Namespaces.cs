// Namespaces that screens import with a using and take nothing from.
namespace lib.ui.view {}
namespace lib.ui.validator {}
namespace lib.ui.report {}
namespace lib.ui.popform {}
namespace lib.ui.grid {}
namespace lib.ui.condition {}
