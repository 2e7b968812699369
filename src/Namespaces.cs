// Namespaces of the game that some files import and that hold no type in this part of the game.
namespace Alriria.Core.Util { }
namespace Alriria.Core.IO { }
namespace Alriria.Core.I18n { }
namespace Alriria.Core.Logger { }
namespace Alriria.Visual { }
namespace BattleInfoAPI { }
