/*
 * Sorts list items of one runtime type by a single public instance property named in a SortData.
 * The constructor compiles a getter for that property once. Each Compare call reads the property
 * from both items, compares the two values with the default comparer and flips the sign for
 * descending order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Reflection;
using System.Linq.Expressions;
using System.ComponentModel;

namespace FenbeVia
{
    public class ListItemComparer : Comparer<object>
    {
        /// <summary>
        /// Casts its argument to the constructor's target type, so items of any other type fail at
        /// the cast.
        /// </summary>
        Func<object, object> getProperty;

        public ListSortDirection Direction { get; set; }

        /// <param name="sortdata"></param>
        /// <param name="targetType"></param>
        public ListItemComparer(SortData sortdata, Type targetType)
        {
            getProperty = CompileInstanceProperty(targetType, sortdata.PropertyName);
            this.Direction = sortdata.Direction;
        }

        public override int Compare(object x, object y)
        {
            // The default comparer puts null before any value, and non-null values must implement
            // IComparable.
            int compare = Comparer<object>.Default.Compare(getProperty(x), getProperty(y));

            if (this.Direction == ListSortDirection.Ascending)
            {
                return compare;
            }
            else
            {
                // Negating reverses the order, so an ascending result of 1 becomes -1.
                return compare * -1;
            }
        }

        /// <summary>
        /// 指定されたプロパティに対するアクセサを作成する。
        /// </summary>
        /// <param name="targetType">プロパティを持つオブジェクトのタイプ。</param>
        /// <param name="propName">プロパティの名前。</param>
        private Func<object, object> CompileInstanceProperty(Type targetType, string propName)
        {
            // The lookup finds only public instance properties, so a wrong name throws when the
            // comparer is built, before any sorting starts.
            var propInfo = targetType.GetProperty(propName, BindingFlags.Public | BindingFlags.Instance);

            if (propInfo == null)
            {
                throw new ArgumentException(string.Format("属性未找到：{0}", propName));
            }

            var param = Expression.Parameter(typeof(object));

            // Builds o => (object)((targetType)o).Property, which boxes value-type results so they
            // fit the object return type.
            var expression = Expression.Lambda<Func<object, object>>(
                    Expression.Convert(
                            Expression.Property(
                                    Expression.Convert(param, targetType),
                                    propInfo
                            ),
                            typeof(object)),
                    param);

            return expression.Compile();
        }
    }

}
