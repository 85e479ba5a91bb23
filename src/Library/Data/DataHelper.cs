/*
 * Keeps named long values as HashedLong rows of the SimpleSQL database, one row per name. Each row
 * carries a SHA-256 checksum of its GetStringForHash(); a row whose checksum does not match reads
 * as its default. The rows are read once into memory and every change is written through to the
 * table. GetData and ApplyData hand all rows to SavingHelper and take them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Branovia.PotatoBaron.Library.Common;
using SimpleSQL;
using UnityEngine;

namespace Branovia.PotatoBaron.Library.Data
{
    public class DataHelper : MonoBehaviour
    {
        private const string DatabaseFileName = "game.db";
        private SimpleSQLManager _db;
        private Dictionary<string, HashedLong> _rows;

        private void Awake()
        {
            // A redundant Context is destroyed at once, so its helper opens nothing.
            if (!GetComponent<Context>().Redundant)
                Open();
        }

        private void OnDestroy()
        {
            // Only the connection this helper opened itself is closed.
            _db?.Close();
            _db = null;
        }

        private Dictionary<string, HashedLong> Rows
        {
            get
            {
                Open();
                return _rows;
            }
        }

        private void Open()
        {
            if (_db != null)
                return;
            _db = new SimpleSQLManager(DatabaseFileName);
            _db.CreateTable<HashedLong>();
            Load();
        }

        private void Load()
        {
            _rows = new Dictionary<string, HashedLong>();
            foreach (var row in _db.Query<HashedLong>("SELECT * FROM HashedLong"))
            {
                if (row.Hash != GetHash(row))
                    row.Reset();
                _rows[row.PrefName] = row;
            }
        }

        private static string GetHash(HashedLong row)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(row.GetStringForHash())));
        }

        /// <summary>
        /// A missing name reads 0.
        /// </summary>
        public long GetLong(string name)
        {
            return Rows.TryGetValue(name, out var row) ? row.Value : 0;
        }

        public void SetLong(string name, long value)
        {
            var row = new HashedLong(name, value, string.Empty);
            row.Hash = GetHash(row);
            Rows[name] = row;
            _db.InsertOrReplace(row);
        }

        /// <summary>
        /// Adds delta (negative subtracts) and returns the new value.
        /// </summary>
        public long AppendLong(string name, long delta)
        {
            var value = GetLong(name) + delta;
            SetLong(name, value);
            return value;
        }

        /// <summary>
        /// Every stored row type with its rows, as SavingHelper serializes them.
        /// </summary>
        public Dictionary<Type, object[]> GetData()
        {
            return new Dictionary<Type, object[]> {{typeof(HashedLong), Rows.Values.ToArray()}};
        }

        /// <summary>
        /// Replaces the stored rows with the given ones; rows whose checksum fails read as default.
        /// </summary>
        public void ApplyData(Dictionary<Type, object[]> data)
        {
            // One transaction, so the table is never left half replaced.
            Open();
            _db.Execute("BEGIN");
            _db.Execute("DELETE FROM HashedLong");
            if (data.TryGetValue(typeof(HashedLong), out var rows))
            {
                foreach (var row in rows)
                    _db.InsertOrReplace(row);
            }
            _db.Execute("COMMIT");
            Load();
        }

        public void Clear()
        {
            Rows.Clear();
            _db.Execute("DELETE FROM HashedLong");
        }
    }
}
