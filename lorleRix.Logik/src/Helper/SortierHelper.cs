using System.Linq;
using System.Linq.Expressions;

namespace lorleRix.Logik.Helper
{
    /// <summary>
    /// Sorts a query by a property named as text, for example "Datum" or a path through
    /// references such as "Leistung.LeistungName", so overview tables can sort by a column name.
    /// </summary>
    public static class SortierHelper
    {
        public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> query, string eigenschaft)
        {
            return Sortieren(query, eigenschaft, "OrderBy");
        }

        public static IOrderedQueryable<T> OrderByDescending<T>(this IQueryable<T> query, string eigenschaft)
        {
            return Sortieren(query, eigenschaft, "OrderByDescending");
        }

        public static IOrderedQueryable<T> ThenBy<T>(this IOrderedQueryable<T> query, string eigenschaft)
        {
            return Sortieren(query, eigenschaft, "ThenBy");
        }

        public static IOrderedQueryable<T> ThenByDescending<T>(this IOrderedQueryable<T> query, string eigenschaft)
        {
            return Sortieren(query, eigenschaft, "ThenByDescending");
        }

        /// <summary>
        /// Builds x => x.A.B for the dotted path and calls the Queryable method of that name, so
        /// the sorting is translated to SQL like a written lambda.
        /// </summary>
        private static IOrderedQueryable<T> Sortieren<T>(IQueryable<T> query, string eigenschaft, string methode)
        {
            ParameterExpression parameter = Expression.Parameter(typeof(T), "x");
            Expression koerper = parameter;
            foreach (string teil in eigenschaft.Split('.'))
            {
                koerper = Expression.PropertyOrField(koerper, teil);
            }
            LambdaExpression schluessel = Expression.Lambda(koerper, parameter);
            MethodCallExpression aufruf = Expression.Call(typeof(Queryable), methode,
                new[] { typeof(T), koerper.Type }, query.Expression, Expression.Quote(schluessel));
            return (IOrderedQueryable<T>)query.Provider.CreateQuery<T>(aufruf);
        }
    }
}
