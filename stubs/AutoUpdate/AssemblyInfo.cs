// Small working replacement of the updater library (AutoUpdate): the tests may call its internal helpers.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
