namespace Termostat6.Properties
{
    /// <summary>
    /// Куски HTML отчётов (ProtocolFile, Print...): #метки заменяются значениями; строка таблицы открывается
    /// arhlinebase, закрывается в коде, таблицу и документ закрывает arhtail.
    /// </summary>
    internal static class Resources
    {
        private const string head = "<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\">\n<title>Термостат-2K</title>\n<style>\n"
            + "table { border-collapse: collapse; }\ntd, th { border: 1px solid #000; padding: 2px 6px; }\n.curier { font-family: 'Courier New', monospace; }\n"
            + "</style>\n</head>\n<body>\n";

        internal static string logHeader => head + "<h3>Журнал событий</h3>\n<table>\n\t<tr><th>Дата</th><th>Канал</th><th>Событие</th><th>Было</th><th>Стало</th></tr>";
        internal static string logelement => "\t<tr><td>#dt</td><td>#type</td><td>#event</td><td>#old</td><td>#new</td></tr>";

        internal static string nsarhheadr => head + "<h3>Архив нештатных ситуаций</h3>\n<table>\n\t<tr><th>Дата</th><th>Канал</th><th>Нештатная ситуация</th></tr>";
        internal static string nselement => "\t<tr><td>#dt</td><td>#group</td><td>#ns</td></tr>";

        internal static string arhHeader => head + "<h3>Часовой архив</h3>\n<table>";
        // шапка часового архива: дата, конфигурация, схема, затем arhTopElement на каждую величину и arhcell_tblr
        internal static string arhTopbase => "\t<tr><th>Дата</th><th>Конф.</th><th>Схема</th>";
        internal static string arhTopElement => "<th colspan=\"3\">#dt</th>";
        internal static string arhcell_tblr => "<th>#point</th>";
        // шапка архива реле целиком: столбцы arhlinebase, arhlineElement (мин, значение, макс) и arhcell
        internal static string arhrele => "\t<tr><th>Дата</th><th>Режим насоса</th><th>Pмин</th><th>P</th><th>Pмакс</th><th>Время работы реле</th><th>НС</th></tr>\n";
        internal static string arhlinebase => "\t<tr><td>#data</td><td>#cfg</td><td>#sp</td>";
        internal static string arhlineElement => "<td>#dt1min</td><td>#dt1</td><td>#dt1max</td>";
        internal static string arhcell => "<td>#point</td>";

        internal static string arhtail => "</table>\n</body>\n</html>";
    }
}
