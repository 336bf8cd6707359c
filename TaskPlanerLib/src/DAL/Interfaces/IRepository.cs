/*
 * Generic read and queue contract; in TaskRepository, Add and Remove only queue until a commit.
 */
#region

using System.Collections.Generic;

#endregion

namespace TaskPlanerLib.DAL.Interfaces
{
    public interface IRepository<T>
    {
        T GetById(int id);

        IEnumerable<T> GetAll();

        void Add(T entity);

        void Remove(T entity);
    }
}
